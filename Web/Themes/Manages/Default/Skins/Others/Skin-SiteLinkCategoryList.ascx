<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><asp:LinkButton ID="CreateButton" runat="server" Text="增加链接类别" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除选中的类别" /></p>
<asp:Repeater ID="SiteLinkCategoryListRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:HyperLink ID="CategoryName" runat="server" /> <asp:Literal ID="Description" runat="server" />
<asp:Literal ID="SortOrder" runat="server" /> <asp:HyperLink ID="EditButton" runat="server" Text="修改" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
