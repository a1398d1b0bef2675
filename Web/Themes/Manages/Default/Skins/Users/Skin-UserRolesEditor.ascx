<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<SB:DualList ID="UserRolesDualList" runat="server" />
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
