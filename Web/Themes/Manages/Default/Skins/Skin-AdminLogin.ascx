<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>用户名 <asp:TextBox ID="Username" runat="server" /></p>
<p>密码 <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
<p>验证码 <asp:TextBox ID="VerifyCode" runat="server" /> <asp:Image ID="VerifyCodeImage" runat="server" />
<asp:CustomValidator ID="CustomValidatorVerifyCode" runat="server" ErrorMessage="验证码错误" /></p>
<p><asp:Button ID="LoginButton" runat="server" Text="登录" /> <asp:HyperLink ID="TurnFrontButton" runat="server" Text="返回首页" /></p>
