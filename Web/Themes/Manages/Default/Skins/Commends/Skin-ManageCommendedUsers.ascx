<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><asp:DropDownList ID="CommendedUserTypeDropDownList" runat="server" AutoPostBack="true" /></p>
<asp:Repeater ID="CommendedUsersRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="SortOrder" runat="server" /> <asp:HyperLink ID="DisplayName" runat="server" /> <asp:Literal ID="TypeName" runat="server" />
<asp:Literal ID="CommendedDate" runat="server" /> <SB:ModalLink ID="UpdateButton" runat="server" Text="排序" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="取消推荐" /></p>
</ItemTemplate>
</asp:Repeater>
