/*
 * Renders and handles an admin sign-in form. AttachChildControls binds the skin's named controls
 * to private fields and wires up the button, and OnLoad points the captcha image at a fresh code.
 * The click handler first checks the typed code against the one stored in a cookie, then validates
 * the credentials, retrying a failed user name as an email address. A successful login, or a
 * banned one when the site allows it, writes an admin-name cookie and a forms authentication
 * cookie, then redirects to the return URL if IsLocalUrl accepts it, or else to the manage home
 * page. Other outcomes show an error message or throw.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Web.Manage.Controls;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class AdminLogin : ManageBaseControl
    {


        /// <summary>
        /// The override has no body, so this control adds no authorization step of its own where
        /// the base class calls Authorize.
        /// </summary>
        protected override void Authorize()
        { 
        }

        protected override void OnInit(EventArgs e)
        {
            // The default skin is used only when none was set, so a skin set from markup is kept;
            // this runs before base.OnInit so the base sees the final value.
            if (this.SkinName == null)
                this.SkinName = "Skin-AdminLogin.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            // Each lookup uses as, so a control missing from the skin leaves its field null;
            // loginButton and TurnFrontButton are dereferenced at once, so those two must exist.
            this.statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            this.username = this.FindControl("Username") as TextBox;
            this.password = this.FindControl("Password") as TextBox;
            this.verifyCode = this.FindControl("VerifyCode") as TextBox;
            this.verifyCodeImage = this.FindControl("VerifyCodeImage") as Image;

            this.loginButton = this.FindControl("LoginButton") as Button;
            this.loginButton.Click += new EventHandler(this.LoginButton_Click);

            this.TurnFrontButton = this.FindControl("TurnFrontButton") as HyperLink;

            this.TurnFrontButton.NavigateUrl = "~/Default.aspx";
        }

        protected override void OnLoad(EventArgs e)
        {
            // Makes sure the fields assigned in AttachChildControls are set before verifyCodeImage
            // is used below.
            this.EnsureChildControls();

            base.OnLoad(e);

            this.verifyCodeImage.ImageUrl = GlobalUrls.Instance().VerifyCodeImage(4, 15, true, true);
            this.verifyCodeImage.ToolTip = "看不清？点击换一个验证码";
            // Each click appends to src, which changes the URL, so the browser requests a new
            // image instead of showing the cached one.
            this.verifyCodeImage.Attributes["onclick"] = "this.src=this.src+'&?'";
        }

        protected void LoginButton_Click(object sender, EventArgs e)
        {
            string wlVerifyCode = Globals.GetVerifyCodeFromCookie(this.Context);

            // Compares the trimmed input with the cookie's code, ignoring case; on a mismatch only
            // the validator is marked invalid and no credentials are checked.
            if (!string.Equals(verifyCode.Text.Trim(), wlVerifyCode, StringComparison.CurrentCultureIgnoreCase))
            {
                CustomValidator customValidator = this.FindControl("CustomValidatorVerifyCode") as CustomValidator;

                if (customValidator != null)
                {
                    customValidator.IsValid = false;
                }
            }
            else
            {
                if (!Page.IsValid) return;

                User wlUser = new User();

                string wlErrorMessage = null;

                if (!Page.IsValid) return;

                wlUser.UserName = username.Text.Trim();

                wlUser.Password = password.Text.Trim();

                LoginUserStatus wlLoginUserStatus = Users.ValidUser(wlUser.UserName, wlUser.Password);

                if (wlLoginUserStatus == LoginUserStatus.Failed)
                {
                    User wlTempUser = Users.FindUserByEmail(username.Text.Trim());

                    if (wlTempUser != null && !wlTempUser.IsAnonymous)
                    {
                        wlUser.UserName = wlTempUser.UserName;

                        wlLoginUserStatus = Users.ValidUser(wlUser.UserName, wlUser.Password);
                    }
                }

                // With this setting on, an IsBanned result is accepted like Success; with it off,
                // IsBanned reaches the banned-message branch at the end.
                bool wlEnableBannedToLogin = SiteSettingsManager.GetSiteSettings().EnableBannedUsersToLogin;

                if (wlLoginUserStatus == LoginUserStatus.Success
                        || (wlEnableBannedToLogin && wlLoginUserStatus == LoginUserStatus.IsBanned))
                {
                    // Stores the resolved user name, not the typed email, in a cookie with no
                    // expiry, next to a non-persistent forms authentication cookie.
                    HttpCookie adminCookie = new HttpCookie("SpaceBuilderAdminCookie");
                    adminCookie.Values["adminName"] = wlUser.UserName;
                    SBContext.Current.Context.Response.Cookies.Add(adminCookie);

                    FormsAuthentication.SetAuthCookie(wlUser.UserName, false);

                    // The return URL is used only when IsLocalUrl accepts it; an empty or foreign
                    // one sends the user to the manage home page.
                    if (!IsLocalUrl(SBContext.Current.ReturnUrl))
                    {
                        SBContext.Current.Context.Response.Redirect(ManagerUrls.Instance().ManageHome());
                    }
                    else
                    {
                        SBContext.Current.Context.Response.Redirect(SBContext.Current.ReturnUrl);
                    }
                }
                else if (wlLoginUserStatus == LoginUserStatus.Failed)
                {
                    this.statusMessage.Visible = true;
                    this.statusMessage.MessageType = StatusMessageType.Error;
                    this.statusMessage.Text = "用户名或密码出错";
                }
                else if (wlLoginUserStatus == LoginUserStatus.IsCreated)
                {
                    this.statusMessage.Visible = true;
                    this.statusMessage.MessageType = StatusMessageType.Error;
                    this.statusMessage.Text = "超级管理员正在审核您的帐号，审核通过后您将收到邮件通知";
                }
                else if (wlLoginUserStatus == LoginUserStatus.IsDeny)
                {
                    this.statusMessage.Visible = true;
                    this.statusMessage.MessageType = StatusMessageType.Error;
                    this.statusMessage.Text = "您的账户未通过审核，不能进行登录";
                }
                else if (wlLoginUserStatus == LoginUserStatus.SystemException)
                {
                    // A system error is raised as an exception instead of being shown in the
                    // status message.
                    throw new SBException(SBExceptionType.SystemException);
                }
                else if (!wlEnableBannedToLogin && wlLoginUserStatus == LoginUserStatus.IsBanned)
                {
                    this.statusMessage.Visible = true;
                    this.statusMessage.MessageType = StatusMessageType.Error;
                    this.statusMessage.Text = "您的账户处于封禁状态，不能登录系统";
                }
            }
        }

        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            Uri wlBaseUri = SBContext.Current.Context.Request.Url;
            Uri wlTarget;

            if (!Uri.TryCreate(wlBaseUri, url, out wlTarget))
                return false;

            return (wlTarget.Scheme == Uri.UriSchemeHttp || wlTarget.Scheme == Uri.UriSchemeHttps)
                && string.Equals(wlTarget.Authority, wlBaseUri.Authority, StringComparison.OrdinalIgnoreCase);
        }
        #region 成员变量

        /// <summary>
        /// These fields are filled by AttachChildControls from the skin's controls.
        /// </summary>
        private StatusMessage statusMessage;
        private TextBox username;
        private TextBox password;
        private Button loginButton;
        private HyperLink TurnFrontButton;
        private Image verifyCodeImage;
        private TextBox verifyCode;

        #endregion
    }
}
