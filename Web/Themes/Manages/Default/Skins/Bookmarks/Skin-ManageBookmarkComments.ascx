<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p>内容 <asp:TextBox ID="BodyKeywords" runat="server" /> 用户ID <asp:TextBox ID="UserID" runat="server" />
<asp:LinkButton ID="SearchButton" runat="server" Text="查找" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除选中" /></p>
<asp:Repeater ID="BookmarkCommentRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:Label ID="Body" runat="server" /> <asp:HyperLink ID="PostedBy" runat="server" />
<asp:Literal ID="DatePosted" runat="server" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
