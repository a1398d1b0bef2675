<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<p>用户ID <asp:Literal ID="UserID" runat="server" /> 用户名 <asp:Literal ID="Username" runat="server" /> 密码格式 <asp:Literal ID="PasswordFormat" runat="server" /></p>
<p>帐号状态 <SB:AccountStatusDropDownList ID="AccountStatus" runat="server" /></p>
<table id="UserBanTable" runat="server"><tr><td>封禁期限 <SB:UserBanDropDownList ID="UserBanPeriod" runat="server" />
封禁理由 <SB:UserBanReasonDropDownList ID="userBanReason" runat="server" />
解封日期 <asp:Label ID="BannedUntilDate" runat="server" /></td></tr></table>
<p>头像已审核 <SB:YesNoRadioButtonList ID="IsAvatarApproved" runat="server" /></p>
<p>强制登录 <SB:YesNoRadioButtonList ID="ForceLogin" runat="server" /></p>
<p>在会员列表中显示 <SB:YesNoRadioButtonList ID="YesNoRadioButtonForHide" runat="server" /></p>
<p>使用头像 <SB:YesNoRadioButtonList ID="YesNoRadioButtonForAuatar" runat="server" /></p>
<p><asp:LinkButton ID="Save" runat="server" Text="保存" /> <asp:LinkButton ID="Cancel" runat="server" Text="取消" /></p>
