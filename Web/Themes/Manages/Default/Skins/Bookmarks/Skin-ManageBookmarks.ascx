<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p>标题 <asp:TextBox ID="Subject" runat="server" /> 用户ID <asp:TextBox ID="UserID" runat="server" />
<asp:CheckBox ID="IsPublicFilter" runat="server" Text="只看公开" /> <asp:LinkButton ID="SearchButton" runat="server" Text="查找" />
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除选中" /></p>
<asp:Repeater ID="BookmarkRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:HyperLink ID="Title" runat="server" /> <asp:HyperLink ID="PostedBy" runat="server" />
<asp:Image ID="IsPrivate" runat="server" /> <asp:Literal ID="CreateDate" runat="server" /> <SB:ModalLink ID="CommendButton" runat="server" Text="推荐" />
<SB:ModalLink ID="EditButton" runat="server" Text="编辑" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
