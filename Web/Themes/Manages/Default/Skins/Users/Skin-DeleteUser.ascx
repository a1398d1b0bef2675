<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>删除用户 <asp:Literal ID="UserName" runat="server" /></p>
<p><asp:RadioButton ID="DeleteAndReassignContentOption" runat="server" GroupName="DeleteMode" Text="删除用户，内容转给用户" /> <asp:TextBox ID="ReassignUserName" runat="server" /></p>
<p><asp:RadioButton ID="DeleteOption" runat="server" GroupName="DeleteMode" Checked="true" Text="删除用户和内容，不能删除的内容转给用户" /> <asp:TextBox ID="AdminUserName" runat="server" /></p>
<p><asp:Button ID="DeleteButton" runat="server" Text="删除" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
