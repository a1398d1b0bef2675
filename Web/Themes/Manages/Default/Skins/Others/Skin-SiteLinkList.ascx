<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><asp:LinkButton ID="CreateButton" runat="server" Text="增加友情链接" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除选中的链接" /></p>
<asp:Repeater ID="SiteLinkListRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:HyperLink ID="Title" runat="server" /> <asp:Literal ID="CategoryID" runat="server" /> <asp:Literal ID="CategoryName" runat="server" />
<asp:Literal ID="LinkType" runat="server" /> <asp:Literal ID="SortOrder" runat="server" /> <asp:Literal ID="IsEnabled" runat="server" /> <asp:HyperLink ID="EditButton" runat="server" Text="修改" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
