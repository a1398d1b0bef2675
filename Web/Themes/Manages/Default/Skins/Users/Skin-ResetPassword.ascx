<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>用户名 <asp:Label ID="UserName" runat="server" /></p>
<asp:PlaceHolder ID="showCurrentPassword" runat="server" />
<p>新密码 <asp:TextBox ID="NewPassword1" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="ValidatePassword1" runat="server" ControlToValidate="NewPassword1" />
<asp:RegularExpressionValidator ID="newPasswordRegExValidator" runat="server" ControlToValidate="NewPassword1" />
<asp:CustomValidator ID="newPasswordContentValidator" runat="server" /></p>
<p>确认密码 <asp:TextBox ID="NewPassword2" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="ValidatePassword2" runat="server" ControlToValidate="NewPassword2" />
<asp:CompareValidator ID="ComparePassword" runat="server" ControlToValidate="NewPassword2" ControlToCompare="NewPassword1" /></p>
<p><asp:Button ID="ChangePasswordButton" runat="server" /></p>
