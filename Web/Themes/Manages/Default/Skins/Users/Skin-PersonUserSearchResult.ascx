<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<asp:Repeater ID="UserListRepeater" runat="server">
<ItemTemplate><p><asp:HyperLink ID="UserName" runat="server" /> <asp:HyperLink ID="CommonNameAndNickName" runat="server" />
<asp:Literal ID="Email" runat="server" /> <asp:Literal ID="CreateDate" runat="server" /> <asp:Literal ID="LastLoginDate" runat="server" />
<asp:Literal ID="Rank" runat="server" /> <asp:Literal ID="AccountStatus" runat="server" />
<SB:ModalLink ID="UserInfoSet" runat="server" Visible="false" Text="设置" />
<SB:ModalLink ID="UserRolesEditorButton" runat="server" Visible="false" Text="角色" />
<SB:ModalLink ID="ChangeUserPassword" runat="server" Visible="false" Text="密码" />
<SB:ModalLink ID="AwardOrPunishButton" runat="server" Visible="false" Text="奖惩" />
<SB:ModalLink ID="SendMessageButton" runat="server" Visible="false" Text="发消息" />
<SB:ModalLink ID="DeleteUserButton" runat="server" Visible="false" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
