/*
 * An administrator control that sets a new password for the user whose ID is given in the userID
 * query string. OnInit picks the skin and loads that user. AttachChildControls shows the user
 * name, sets messages on the required, match and pattern validators (the pattern comes from site
 * settings) and hooks the button. ChangePassword_Click checks page validity and the membership
 * password rules, calls ChangePassword on the loaded user, reports the outcome in an optional
 * StatusMessage and then closes the modal page.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;
    using TunyNet.Web.UI;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Posts.Permissions;

    /// <summary>
    /// 设置新密码控件
    /// </summary>
    public class ResetPassword : ManageBaseControl
    {
        /// <summary>
        /// Stays null when userID is missing or not positive; the click handler then only reports
        /// failure.
        /// </summary>
        private User user = null;
        private int userID = 0;
        /// <summary>
        /// Captured in OnInit and reused for the query string and the button permission check.
        /// </summary>
        private SBContext sbContext;

        /// <summary>
        /// Gets or sets UserID属性
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private TextBox newPassword1;
        private TextBox newPassword2;
        private Button changePasswordButton;
        private Label userName;
        private Control showCurrentPassword;

        private RequiredFieldValidator newPasswordValidator;
        private RequiredFieldValidator validatePassword2;
        private CompareValidator newPasswordCompareVadlidator;
        private RegularExpressionValidator newPasswordRegExValidator;
        private CustomValidator newPasswordContentValidator;

        #region override

        protected override void Authorize()
        {
            base.Authorize();

            // Requires the member administrator flag in addition to the base authorization.
            if (!SBContext.Current.User.IsMemberAdministrator)
			    PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAccessPermission);
        }
        
        /// <summary>
        /// Override the default OnInit method to set the SkinName property...
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnInit(EventArgs e)
        {

            if (this.SkinName == null)
                this.SkinName = "Users/Skin-ResetPassword.ascx";
            
            sbContext = SBContext.Current;

            base.OnInit(e);

            // Read after base.OnInit; 0 is the fallback when the parameter is absent, and only a
            // positive ID loads a user.
            this.UserID = sbContext.GetIntFromQueryString("userID", 0);
            if (userID > 0)
            {
                this.user = Users.GetUser(this.UserID, true);
            }
            else
            {
                user = null;
            }
        }

        /// <summary>
        /// OnLoad事件处理方法
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
          
        }

        protected override void AttachChildControls()
        {
            // The direct casts throw if a control is missing or of another type. The validators
            // fetched with as are used unchecked too, so the skin must provide every ID here.
            this.userName = (Label)this.FindControl("UserName");
            if (user != null)
                this.userName.Text = user.UserName;

            this.showCurrentPassword = this.FindControl("showCurrentPassword");
            this.newPassword1 = (TextBox)this.FindControl("NewPassword1");
            this.newPassword2 = (TextBox)this.FindControl("NewPassword2");

            this.newPasswordValidator = (RequiredFieldValidator)this.FindControl("ValidatePassword1");
            this.newPasswordValidator.ErrorMessage = "新密码不能为空。";


            newPasswordRegExValidator = this.FindControl("newPasswordRegExValidator") as RegularExpressionValidator;
            // The allowed-character pattern comes from site settings, so it changes with
            // configuration rather than in this control.
            newPasswordRegExValidator.ValidationExpression = SiteSettingsManager.GetSiteSettings().PasswordRegex;
            newPasswordRegExValidator.ErrorMessage = "密码包含非法字符";

            // Gets no message here; the click handler sets IsValid and its message from the
            // membership compliance check.
            newPasswordContentValidator = this.FindControl("newPasswordContentValidator") as CustomValidator;

            this.validatePassword2 = (RequiredFieldValidator)this.FindControl("ValidatePassword2");
            this.validatePassword2.ErrorMessage = "请输入确认密码!";

            this.newPasswordCompareVadlidator = (CompareValidator)this.FindControl("ComparePassword");
            this.newPasswordCompareVadlidator.ErrorMessage = "密码两次输入不匹配!";

            this.changePasswordButton = (Button)this.FindControl("ChangePasswordButton");
            this.changePasswordButton.Text = "修改密码";
            this.changePasswordButton.Click += new EventHandler(this.ChangePassword_Click);
            //检查权限
            if (!((!sbContext.User.IsMemberAdministrator && !sbContext.User.IsAdministrator) || sbContext.UserID != 0))
            {
                this.changePasswordButton.Enabled = false;
            }

       
           
            SetPageTitle("修改密码");
        }

        #endregion

        protected void ChangePassword_Click(object sender, EventArgs e)
        {
            // Stops if any validator failed, so the compliance check and the password change run
            // only on input that passed the page validators.
            if (!Page.IsValid)
            {
                return;
            }
            

            bool success = false;
            string oldPassword = "";

            string message = "";
            // Applies the membership password rules on the server; on failure the custom validator
            // shows the returned message and nothing is changed.
            if (!Users.PasswordIsMembershipCompliant(this.newPassword1.Text.Trim(), ref message))
            {
                newPasswordContentValidator.IsValid = false;
                newPasswordContentValidator.ErrorMessage = message;
                return;
            }

            
             // With no loaded user, success stays false and the error message is shown.
             if (this.user != null)
                {
                    this.user.Password = oldPassword;
                    success = user.ChangePassword(oldPassword, newPassword1.Text);
                }

                // The status message is optional in the skin; if it is absent, the outcome is not
                // displayed.
                StatusMessage statusMessage= FindControl("StatusMessage") as StatusMessage;
                if(success)
                {
                    if (statusMessage != null)
                    {
                        statusMessage.MessageType = StatusMessageType.Success;
                        statusMessage.Visible = true;
                        statusMessage.Text = "您的密码修改成功，下次登录请使用您的新密码。";
                    }
                }
                else
                {
                    if (statusMessage != null)
                    {
                        statusMessage.MessageType =  StatusMessageType.Error;
                        statusMessage.Visible = true;
                        statusMessage.Text = "修改密码失败，请重试。";
                    }
                }

                // Runs after either outcome, success or failure.
                ModalHelper.ClosePage(Page);
            
        }

    }
}
