<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<asp:Label ID="StatusLabel" runat="server" />
<p>站点名称 <asp:TextBox ID="siteName" runat="server" /></p>
<p>站点说明 <asp:TextBox ID="siteDescription" runat="server" /></p>
<p>搜索引擎说明 <asp:TextBox ID="SearchMetaDescription" runat="server" /></p>
<p>搜索引擎关键字 <asp:TextBox ID="SearchMetaKeywords" runat="server" /></p>
<p>主题 <asp:DropDownList ID="SiteThemes" runat="server" /></p>
<p>显示广告 <SB:YesNoRadioButtonList ID="EnableAds" runat="server" /></p>
<p>个人广告 <SB:YesNoRadioButtonList ID="EnableUserAD" runat="server" /></p>
<p>圈子广告 <SB:YesNoRadioButtonList ID="EnableClubAD" runat="server" /></p>
<p>积分统计 <SB:YesNoRadioButtonList ID="EnablePoints" runat="server" /></p>
<p>验证码 <asp:DropDownList ID="VerifyCodeOptionSettings" runat="server" /></p>
<p>用户动态在新窗口打开 <SB:YesNoRadioButtonList ID="OpenNewWindowInUserStory" runat="server" /></p>
<p>选择用户时可选全部用户 <SB:YesNoRadioButtonList ID="EnableSelectAllUserInUserSelector" runat="server" /></p>
<p>帐号激活 <asp:DropDownList ID="AccountActivation" runat="server"><asp:ListItem Value="0">自动激活</asp:ListItem><asp:ListItem Value="1">邮件激活</asp:ListItem><asp:ListItem Value="2">管理员批准</asp:ListItem></asp:DropDownList></p>
<p>用户名最大长度 <asp:TextBox ID="UserNameMaxLength" runat="server" /> <asp:RequiredFieldValidator ID="UserNameMaxLengthValidator" runat="server" ControlToValidate="UserNameMaxLength" ErrorMessage="*" /></p>
<p>用户名最小长度 <asp:TextBox ID="UserNameMinLength" runat="server" /> <asp:RequiredFieldValidator ID="UserNameMinLengthValidator" runat="server" ControlToValidate="UserNameMinLength" ErrorMessage="*" /></p>
<p>用户名格式 <asp:TextBox ID="UserNameRegex" runat="server" /></p>
<p>密码格式 <asp:TextBox ID="PasswordRegex" runat="server" /></p>
<p>邮件地址格式 <asp:TextBox ID="EmailRegex" runat="server" /></p>
<p>被封禁的用户可以登录 <SB:YesNoRadioButtonList ID="EnableBannedUsersToLogin" runat="server" /></p>
<p>匿名用户可以发帖 <SB:YesNoRadioButtonList ID="EnableAnonymousUserPosting" runat="server" /></p>
<p>密码格式 <asp:DropDownList ID="UserPasswordFormat" runat="server" /></p>
<p>显示名称 <asp:RadioButtonList ID="DisplayNameType" runat="server" /></p>
<p>记录发帖IP <SB:YesNoRadioButtonList ID="enableTrackPostsByIP" runat="server" /></p>
<p>显示发帖IP <SB:YesNoRadioButtonList ID="displayPostIP" runat="server" /></p>
<p>只向管理员和版主显示IP <SB:YesNoRadioButtonList ID="displayPostIPAdminsModeratorsOnly" runat="server" /></p>
<p>过滤敏感词 <SB:YesNoRadioButtonList ID="EnableCensorship" runat="server" /></p>
<p>内嵌图片高度 <asp:TextBox ID="InlinedImageHeight" runat="server" /></p>
<p>水印 <asp:DropDownList ID="WatermarkType" runat="server" /></p>
<p>水印位置 <asp:RadioButtonList ID="WatermarkPosition" runat="server" /></p>
<p>水印文字 <asp:TextBox ID="WatermarkText" runat="server" /></p>
<p>水印图片 <asp:TextBox ID="WatermarkImageName" runat="server" /></p>
<p>最小宽度 <asp:TextBox ID="WatermarkMinWidth" runat="server" /></p>
<p>最小高度 <asp:TextBox ID="WatermarkMinHeight" runat="server" /></p>
<p>不透明度 <asp:TextBox ID="WatermarkAlpha" runat="server" /></p>
<p>质量 <asp:TextBox ID="WatermarkQuality" runat="server" /></p>
<p>论坛附件加水印 <SB:YesNoRadioButtonList ID="EnableWatermarkForForumAttachment" runat="server" /></p>
<p>博客附件加水印 <SB:YesNoRadioButtonList ID="EnableWatermarkForBlogAttachment" runat="server" /></p>
<p>相册加水印 <SB:YesNoRadioButtonList ID="EnableWatermarkForGallery" runat="server" /></p>
<p>活动照片加水印 <SB:YesNoRadioButtonList ID="EnableWatermarkForEventPhoto" runat="server" /></p>
<p>发送邮件 <SB:YesNoRadioButtonList ID="enableEmail" runat="server" /></p>
<p>每次最多发送 <asp:TextBox ID="emailThrottle" runat="server" /> <asp:RequiredFieldValidator ID="emailThrottleValidator" runat="server" ControlToValidate="emailThrottle" ErrorMessage="*" /></p>
<p>SMTP 服务器 <asp:TextBox ID="smtpServer" runat="server" /></p>
<p>SMTP 端口 <asp:TextBox ID="SmtpServerPort" runat="server" /> <asp:RequiredFieldValidator ID="SmtpServerPortValidator" runat="server" ControlToValidate="SmtpServerPort" ErrorMessage="*" /></p>
<p>SMTP 使用 SSL <SB:YesNoRadioButtonList ID="SmtpServerEnableSsl" runat="server" /></p>
<p>SMTP 需要登录 <SB:YesNoRadioButtonList ID="smtpServerRequiredLogin" runat="server" /></p>
<p>SMTP 用户名 <asp:TextBox ID="smtpServerUserName" runat="server" /> <asp:RequiredFieldValidator ID="SmtpServerUserNameValidator" runat="server" ControlToValidate="smtpServerUserName" ErrorMessage="请填写 SMTP 用户名" /></p>
<p>用户名后缀 <asp:TextBox ID="SmtpServerUserNamePostfix" runat="server" /></p>
<p>SMTP 密码 <asp:TextBox ID="smtpServerPassword" runat="server" /> <asp:RequiredFieldValidator ID="SmtpServerPasswordValidator" runat="server" ControlToValidate="smtpServerPassword" ErrorMessage="请填写 SMTP 密码" /></p>
<p>管理员邮件地址 <asp:TextBox ID="AdminEmailAddress" runat="server" /></p>
<p>不接收回复的地址 <asp:TextBox ID="NoReplyEmailAddress" runat="server" /></p>
<p>发件地址 <asp:DropDownList ID="emailSendFromType" runat="server"><asp:ListItem Value="0">不接收回复的地址</asp:ListItem><asp:ListItem Value="1">管理员的地址</asp:ListItem></asp:DropDownList></p>
<p><asp:Button ID="Save" runat="server" Text="保存" /> <asp:Button ID="Reset" runat="server" Text="恢复默认" CausesValidation="false" /></p>
