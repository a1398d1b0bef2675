/*
 * Admin control that loads the site-wide SiteSettings into the form controls of a skin and writes
 * them back. Authorize hands any non-administrator to RedirectOrExcpetion. OnInit picks the skin.
 * AttachChildControls binds each field to a skin control by ID and wires the buttons. OnLoad fills
 * the form from SiteSettingsManager on the first request only. Save copies the form into the
 * loaded settings, marks validators invalid for bad numbers or missing SMTP credentials, and
 * persists only when the page is valid. Reset saves a new SiteSettings under the current
 * SettingsID and rebinds the form.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 站点设置管理控件
    /// </summary>
    public class SiteSettingAdmin : ManageBaseControl
    {
        /// <summary>
        /// Holds the request's SBContext, captured in OnInit before the base initialisation runs.
        /// </summary>
        private SBContext wlContext;
        /// <summary>
        /// Looked up with an as-cast, so it is null if the skin has no such control or it is
        /// another type. Save_Click writes to it without a check, so the skin must provide it.
        /// </summary>
        protected SpaceBuilder.Controls.Utils.StatusMessage statusMessage;
        protected TextBox siteName;
        protected TextBox siteDescription;

        /// <summary>
        /// 每页搜索结果数量
        /// </summary>
        protected TextBox searchPostsPerPage;
        /// <summary>
        /// Controls the EnableUserAD setting, like EnableClubAD and EnablePoints below.
        /// </summary>
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableUserAD;

        /// <summary>
        /// 是否启用圈子广告
        /// </summary>
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableClubAD;

        /// <summary>
        /// 是否启用积分统计
        /// </summary>
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnablePoints;
        /// <summary>
        /// DataBind fills its items with VerifyCodeOption member names, and SaveSettings parses the
        /// selection back with Enum.Parse.
        /// </summary>
        protected DropDownList VerifyCodeOptionSettings;
        protected SpaceBuilder.Controls.YesNoRadioButtonList OpenNewWindowInUserStory;
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableSelectAllUserInUserSelector;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableTrackPostsByIP;
        protected SpaceBuilder.Controls.YesNoRadioButtonList displayPostIP;
        protected SpaceBuilder.Controls.YesNoRadioButtonList displayPostIPAdminsModeratorsOnly;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableEmail;
        protected TextBox emailThrottle;
        protected TextBox smtpServer;
        protected SpaceBuilder.Controls.YesNoRadioButtonList smtpServerRequiredLogin;
        protected TextBox smtpServerUserName;
        protected TextBox smtpServerUserNamePostfix;
        protected TextBox smtpServerPassword;
        protected TextBox inlinedImageHeight;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableCensorship;
        /// <summary>
        /// Whether this validator and the password one pass is set by hand in SaveSettings,
        /// depending on whether SMTP login is required.
        /// </summary>
        protected RequiredFieldValidator smtpServerUserNameValidator;
        protected RequiredFieldValidator smtpServerPasswordValidator;
        protected Button save;
        protected Button reset;
        /// <summary>
        /// DataBind does not build items for this list, so the skin markup must supply one item per
        /// AccountActivation value, keyed by its integer value.
        /// </summary>
        protected DropDownList accountActivation;
        protected TextBox searchMetaDescription;
        protected TextBox searchMetaKeywords;
        protected DropDownList UserPasswordFormat;
        protected RadioButtonList DisplayNameType;

        #region 110725 皮肤设置

        /// <summary>
        /// Filled at bind time with the folder names under ~/Themes/Channels/ rather than with
        /// fixed items.
        /// </summary>
        protected DropDownList siteThemes;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableAds;
        protected TextBox userNameMaxLength;
        protected TextBox userNameMinLength;
        protected TextBox userNameRegex;
        protected TextBox passwordRegex;
        protected TextBox emailRegex;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableBannedUsersToLogin;
        protected SpaceBuilder.Controls.YesNoRadioButtonList enableAnonymousUserPosting;
        protected TextBox adminEmailAddress;
        protected TextBox noReplyEmailAddress;
        protected SpaceBuilder.Controls.YesNoRadioButtonList smtpServerEnableSsl;
        protected TextBox smtpServerPort;
        /// <summary>
        /// Uses integer item values like accountActivation, and its items also come from the skin.
        /// </summary>
        protected DropDownList emailSendFromType;

        /// <summary>
        /// Item values are WatermarkType member names, built in DataBind.
        /// </summary>
        protected DropDownList WatermarkType;
        /// <summary>
        /// Nine items forming a 3×3 grid of positions, with values matching
        /// SpaceBuilder.Utils.WatermarkPosition member names.
        /// </summary>
        protected RadioButtonList WatermarkPosition;
        protected TextBox WatermarkText;
        protected TextBox WatermarkImageName;
        protected TextBox WatermarkMinWidth;
        protected TextBox WatermarkMinHeight;
        protected TextBox WatermarkAlpha;
        protected TextBox WatermarkQuality;
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableWatermarkForForumAttachment;
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableWatermarkForBlogAttachment;
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableWatermarkForGallery;
        protected SpaceBuilder.Controls.YesNoRadioButtonList EnableWatermarkForEventPhoto;

        #endregion

        #region 初始化事件
        /// <summary>
        /// 授权
        /// </summary>
        protected override void Authorize()
        {
            // The base check runs first. After it, only users whose IsAdministrator flag is set
            // pass without the AdministratorRequired call.
            base.Authorize();
            if (!SBContext.Current.User.IsAdministrator) SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AdministratorRequired);

        }
        #endregion Initialization

        #region 初始化事件
        /// <summary>
        /// Must run after AttachChildControls has looked up the validators and buttons. Called
        /// earlier, these fields would still be null.
        /// </summary>
        private void InitializeChildControls()
        {
            // The browser checks are switched off because whether the SMTP credentials are
            // required depends on smtpServerRequiredLogin. SaveSettings decides that on the
            // server. An enabled client-side required check would block submitting an empty user
            // name even when no login is needed.
            smtpServerUserNameValidator.EnableClientScript = false;
            smtpServerPasswordValidator.EnableClientScript = false;

            reset.Click += Reset_Click;
            save.Click += Save_Click;
        }

        protected override void OnInit(System.EventArgs e)
        {
            // The default skin path is set only when none was given, so a host page can choose
            // another skin before OnInit runs.
            if (SkinName == null) SkinName = "Settings/Skin-SiteSettingsAdmin.ascx";
            wlContext = SBContext.Current;
            base.OnInit(e);
        }
        #endregion

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure the skin controls are attached before DataBind reads or writes them.
            EnsureChildControls();
            // Binding only on the first request keeps the values the admin posted. Rebinding on
            // postback would overwrite them with stored values before Save_Click reads the form.
            if (!Page.IsPostBack)
                this.DataBind();
        }

        protected override void AttachChildControls()
        {
            // The hard casts below throw InvalidCastException if a control has the wrong type, and
            // they yield null if the ID is missing. Each string is the control ID in the skin, so
            // renaming a control there means changing the string here.
            statusMessage = FindControl("StatusMessage") as SpaceBuilder.Controls.Utils.StatusMessage;
            siteName = (TextBox)FindControl("siteName");
            siteDescription = (TextBox)FindControl("siteDescription");


            /// <summary>
            /// 是否启用个人广告
            /// </summary>
            EnableUserAD = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableUserAD");

            /// <summary>
            /// 是否启用圈子广告
            /// </summary>
            EnableClubAD = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableClubAD");

            /// <summary>
            /// 是否启用积分统计
            /// </summary>
            EnablePoints = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnablePoints");

            VerifyCodeOptionSettings = (DropDownList)FindControl("VerifyCodeOptionSettings");
            OpenNewWindowInUserStory = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("OpenNewWindowInUserStory");
            EnableSelectAllUserInUserSelector = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableSelectAllUserInUserSelector");
            enableTrackPostsByIP = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("enableTrackPostsByIP");
            displayPostIP = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("displayPostIP");
            displayPostIPAdminsModeratorsOnly = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("displayPostIPAdminsModeratorsOnly");
            enableEmail = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("enableEmail");
            emailThrottle = (TextBox)FindControl("emailThrottle");
            smtpServer = (TextBox)FindControl("smtpServer");
            smtpServerRequiredLogin = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("smtpServerRequiredLogin");

            smtpServerUserName = (TextBox)FindControl("smtpServerUserName");
            smtpServerUserNamePostfix = (TextBox)FindControl("SmtpServerUserNamePostfix");
            smtpServerPassword = (TextBox)FindControl("smtpServerPassword");
            inlinedImageHeight = (TextBox)FindControl("InlinedImageHeight");
            enableCensorship = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableCensorship");
            smtpServerUserNameValidator = (RequiredFieldValidator)FindControl("SmtpServerUserNameValidator");
            smtpServerPasswordValidator = (RequiredFieldValidator)FindControl("SmtpServerPasswordValidator");
            searchMetaDescription = (TextBox)FindControl("SearchMetaDescription");
            searchMetaKeywords = (TextBox)FindControl("SearchMetaKeywords");
            siteThemes = (DropDownList)FindControl("SiteThemes");
            enableAds = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableAds");
            userNameMaxLength = (TextBox)FindControl("UserNameMaxLength");
            userNameMinLength = (TextBox)FindControl("UserNameMinLength");
            userNameRegex = (TextBox)FindControl("UserNameRegex");
            passwordRegex = (TextBox)FindControl("PasswordRegex");
            emailRegex = (TextBox)FindControl("EmailRegex");
            enableBannedUsersToLogin = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableBannedUsersToLogin");
            enableAnonymousUserPosting = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableAnonymousUserPosting");
            UserPasswordFormat = (DropDownList)FindControl("UserPasswordFormat");
            DisplayNameType = (RadioButtonList)FindControl("DisplayNameType");
            adminEmailAddress = (TextBox)FindControl("AdminEmailAddress");
            noReplyEmailAddress = (TextBox)FindControl("NoReplyEmailAddress");
            smtpServerEnableSsl = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("SmtpServerEnableSsl");
            smtpServerPort = (TextBox)FindControl("SmtpServerPort");
            accountActivation = (DropDownList)FindControl("AccountActivation");
            emailSendFromType = (DropDownList)FindControl("emailSendFromType");
            WatermarkType = (DropDownList)FindControl("WatermarkType");
            WatermarkPosition = (RadioButtonList)FindControl("WatermarkPosition");
            WatermarkText = (TextBox)FindControl("WatermarkText");
            WatermarkImageName = (TextBox)FindControl("WatermarkImageName");
            WatermarkMinWidth = (TextBox)FindControl("WatermarkMinWidth");
            WatermarkMinHeight = (TextBox)FindControl("WatermarkMinHeight");
            WatermarkAlpha = (TextBox)FindControl("WatermarkAlpha");
            WatermarkQuality = (TextBox)FindControl("WatermarkQuality");
            EnableWatermarkForForumAttachment = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableWatermarkForForumAttachment");
            EnableWatermarkForBlogAttachment = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableWatermarkForBlogAttachment");
            EnableWatermarkForGallery = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableWatermarkForGallery");
            EnableWatermarkForEventPhoto = (SpaceBuilder.Controls.YesNoRadioButtonList)FindControl("EnableWatermarkForEventPhoto");

            // The buttons must be found before InitializeChildControls, which attaches their Click
            // handlers.
            reset = (Button)FindControl("Reset");
            save = (Button)FindControl("Save");

            // Runs last, so every validator and button field has been assigned.
            InitializeChildControls();
        }

        #region 数据绑定

        /// <summary>
        /// Runs from OnLoad on the first request and again from Reset_Click. Every list built here
        /// is cleared first so a second call does not duplicate items.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();

            EnsureChildControls();

            // The prompt's result is returned from onclick. Declining it cancels the postback, so
            // Reset_Click runs only after the admin confirms.
            reset.Attributes["onclick"] = "return confirm('将把站点设置为默认值，继续吗?');";

            // Every control below is filled from this one settings instance, and SaveSettings
            // writes the same properties back.
            SiteSettings settings = SiteSettingsManager.GetSiteSettings();
            siteName.Text = settings.SiteName;
            siteDescription.Text = settings.SiteDescription;
            searchMetaDescription.Text = settings.SearchMetaDescription;
            searchMetaKeywords.Text = settings.SearchMetaKeywords;
            enableCensorship.SelectedValue = settings.EnableCensorship;

            #region 110725 皮肤设置

            siteThemes.Items.Clear();
            // MapPath turns the app-relative folder into a disk path. Each immediate subfolder
            // becomes one item, with its name as both text and value. For example, a folder
            // Themes/Channels/Blue yields the item "Blue". Deeper folders are not listed.
            string ThemePath = HttpContext.Current.Server.MapPath("~/Themes/Channels/");
            DirectoryInfo di = new DirectoryInfo(ThemePath);
            DirectoryInfo[] DiArray = di.GetDirectories();
            foreach (DirectoryInfo item in DiArray)
            {
                ListItem li = new ListItem();
                li.Text = item.Name;
                li.Value = item.Name;
                siteThemes.Items.Add(li);
            }
            // settings.SiteTheme must equal one of the folder names. ListControl throws
            // ArgumentOutOfRangeException when SelectedValue is given a value missing from a
            // non-empty item list. The same holds for every enum-backed list below.
            siteThemes.SelectedValue = settings.SiteTheme;

            //是否显示广告
            enableAds.SelectedValue = settings.EnableAds;
            #endregion

            #region 121130 用户与积分设置

            EnableUserAD.SelectedValue = settings.EnableUserAD;
            EnableClubAD.SelectedValue = settings.EnableClubAD;
            EnablePoints.SelectedValue = settings.EnablePoints;

            // Item values are the enum member names, so ToString selects the stored member and
            // Enum.Parse in SaveSettings reads it back. Renaming a member means changing its value
            // string here.
            VerifyCodeOptionSettings.Items.Clear();
            VerifyCodeOptionSettings.Items.Add(new ListItem("禁用", "Disabled"));
            VerifyCodeOptionSettings.Items.Add(new ListItem("仅用于匿名用户", "Anonymous"));
            VerifyCodeOptionSettings.Items.Add(new ListItem("一直使用", "Enabled"));
            VerifyCodeOptionSettings.SelectedValue = settings.VerifyCodeOption.ToString();
            OpenNewWindowInUserStory.SelectedValue = settings.OpenNewWindowInUserStory;
            EnableSelectAllUserInUserSelector.SelectedValue = settings.EnableSelectAllUserInUserSelector;
            // The enum is stored through its integer value. For example, an underlying value 2
            // selects the skin item with value "2". SaveSettings reverses this with int.Parse and
            // a cast.
            accountActivation.SelectedValue = Convert.ToString((int)settings.AccountActivation);
            
            // Shown as plain numbers. SaveSettings parses them back and rejects anything below 1.
            userNameMaxLength.Text = settings.UserNameMaxLength.ToString();
            userNameMinLength.Text = settings.UserNameMinLength.ToString();
            userNameRegex.Text = settings.UserNameRegex;
            passwordRegex.Text = settings.PasswordRegex;
            emailRegex.Text = settings.EmailRegex;
            

            enableBannedUsersToLogin.SelectedValue = settings.EnableBannedUsersToLogin;

            // Same name-valued pattern as VerifyCodeOptionSettings, read back with Enum.Parse on
            // UserPasswordFormat.
            UserPasswordFormat.Items.Clear();
            UserPasswordFormat.Items.Add(new ListItem("不使用加密", "Clear"));
            UserPasswordFormat.Items.Add(new ListItem("使用 SHA1 哈希算法单向加密", "HashedFromMembership"));
            UserPasswordFormat.Items.Add(new ListItem("使用由machineKey元素配置确定的加密设置加密", "EncryptedFromMembership"));
            UserPasswordFormat.Items.Add(new ListItem("SpaceBuilder自有的对称加密算法", "EncryptedFromSpaceBuilder"));
            UserPasswordFormat.SelectedValue = settings.UserPasswordFormat.ToString();

            // A RadioButtonList with the same name-valued pattern, read back into DisplayNameType.
            DisplayNameType.Items.Clear();
            DisplayNameType.Items.Add(new ListItem("优先采用昵称，如果昵称不存在则用真实姓名，如果真实姓名也不存在则用UserName", "NickNameFirst"));
            DisplayNameType.Items.Add(new ListItem("优先采用真实姓名，如果真实姓名不存在则用昵称，如果昵称也不存在则用UserName", "CommonNameFirst"));
            DisplayNameType.Items.Add(new ListItem("仅采用昵称", "NickName"));
            DisplayNameType.Items.Add(new ListItem("仅采用真实姓名", "CommonName"));
            DisplayNameType.SelectedValue = settings.DisplayNameType.ToString();
            #endregion

            #region 论坛设置

            displayPostIPAdminsModeratorsOnly.SelectedValue = settings.DisplayPostIPAdminsModeratorsOnly;
            displayPostIP.SelectedValue = settings.DisplayPostIP;
            enableTrackPostsByIP.SelectedValue = settings.EnableTrackPostsByIP;

            enableAnonymousUserPosting.SelectedValue = settings.EnableAnonymousUserPosting;

            // Its three values must match WatermarkType member names for the round trip through
            // SaveSettings.
            WatermarkType.Items.Clear();
            WatermarkType.Items.Add(new ListItem("禁用水印", "None"));
            WatermarkType.Items.Add(new ListItem("文字水印", "Text"));
            WatermarkType.Items.Add(new ListItem("图像水印", "Image"));
            WatermarkType.SelectedValue = settings.WatermarkType.ToString();

            WatermarkPosition.Items.Clear();
            WatermarkPosition.Items.Add(new ListItem("左上", "LeftTop"));
            WatermarkPosition.Items.Add(new ListItem("中上", "CenterTop"));
            WatermarkPosition.Items.Add(new ListItem("右上", "RightTop"));
            WatermarkPosition.Items.Add(new ListItem("左中", "LeftMiddle"));
            WatermarkPosition.Items.Add(new ListItem("中心", "Center"));
            WatermarkPosition.Items.Add(new ListItem("右中", "RightMiddle"));
            WatermarkPosition.Items.Add(new ListItem("左下", "LeftBottom"));
            WatermarkPosition.Items.Add(new ListItem("中下", "CenterBottom"));
            WatermarkPosition.Items.Add(new ListItem("右下", "RightBottom"));
            WatermarkPosition.SelectedValue = settings.WatermarkPosition.ToString();

            WatermarkText.Text = settings.WatermarkText;
            WatermarkImageName.Text = settings.WatermarkImageName;
            // Numbers are written with ToString. WatermarkAlpha is a float, so its text uses the
            // current culture's decimal separator, which float.Parse in SaveSettings also expects.
            WatermarkMinWidth.Text = settings.WatermarkMinWidth.ToString();
            WatermarkMinHeight.Text = settings.WatermarkMinHeight.ToString();
            WatermarkAlpha.Text = settings.WatermarkAlpha.ToString();
            WatermarkQuality.Text = settings.WatermarkQuality.ToString();
            EnableWatermarkForForumAttachment.SelectedValue = settings.EnableWatermarkForForumAttachment;
            EnableWatermarkForBlogAttachment.SelectedValue = settings.EnableWatermarkForBlogAttachment;
            EnableWatermarkForGallery.SelectedValue = settings.EnableWatermarkForGallery;
            EnableWatermarkForEventPhoto.SelectedValue = settings.EnableWatermarkForEventPhoto;

            #endregion

            enableEmail.SelectedValue = settings.EnableEmail;
            emailThrottle.Text = settings.EmailThrottle.ToString();

            smtpServer.Text = settings.SmtpServer;
            smtpServerUserName.Text = settings.SmtpServerUserName;
            smtpServerUserNamePostfix.Text = settings.SmtpServerUserNamePostfix;
            smtpServerPassword.Text = settings.SmtpServerPassword;
            smtpServerRequiredLogin.SelectedValue = settings.SmtpServerRequiredLogin;

            smtpServerPort.Text = settings.SmtpServerPort.ToString();
            smtpServerEnableSsl.SelectedValue = settings.SmtpServerEnableSsl;

            noReplyEmailAddress.Text = settings.NoReplyEmailAddress;
            adminEmailAddress.Text = settings.AdminEmailAddress;
            // Same integer round trip as accountActivation, reversed in SaveSettings with
            // int.Parse.
            emailSendFromType.SelectedValue = Convert.ToString((int)settings.EmailSendFromType);
        }

        #endregion

        #region 控件事件
        /// <summary>
        /// The settings are loaded, SaveSettings fills them from the form and saves them only if
        /// the page is valid, and then the outcome is reported through statusMessage.
        /// </summary>
        private void Save_Click(object sender, System.EventArgs e)
        {
            // Loading the current settings keeps every property that has no form control.
            // SaveSettings overwrites only the form-backed fields.
            SiteSettings settings = SiteSettingsManager.GetSiteSettings();
            // Validates and persists in one call. After it returns, the settings are stored only
            // if Page.IsValid was true inside it.
            SaveSettings(settings);

            //禁用按钮防止意外的双击
            save.Enabled = false;

            // This needs page validation to have run for the Save button before the click event,
            // or reading IsValid throws. The property rechecks each validator's IsValid flag,
            // including those SaveSettings set and the CustomValidator it may add. So the result
            // matches the decision made there.
            if (Page.IsValid)
            {
                statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Success;
                statusMessage.Text = "设置保存成功";
                statusMessage.Visible = true;
                statusMessage.EnableRedirect = true;
                // On success the message redirects back to the settings page, which reloads and
                // binds the stored values.
                statusMessage.RedirectUrl = ManagerUrls.Instance().SiteSettingAdmin();
            }
            else
            {
                statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Error;
                statusMessage.Text = "发生错误，请检查是否所有必填项目（文本框旁边带有*的）都已经正确填写";
                statusMessage.Visible = true;
                // The button is re-enabled only on failure, so the admin can correct the form and
                // resubmit. After a success it stays disabled until the redirect.
                save.Enabled = true;
            }
        }

        /// <summary>
        /// Runs only after the client-side confirmation. It stores defaults, hides the status label
        /// and refills the form.
        /// </summary>
        private void Reset_Click(object sender, System.EventArgs e)
        {
            // A new instance carries whatever defaults the SiteSettings constructor sets.
            SiteSettings settings = new SiteSettings();
            // Persists at once. No form values or validators are involved.
            ResetSettings(settings);

            //防止默认的返回错误消息
            FindControl("StatusLabel").Visible = false;
            // Rebinding rereads the settings from SiteSettingsManager and replaces the posted
            // control values. The lists are rebuilt, not duplicated.
            this.DataBind();

        }
        #endregion

        #region 内部方法

        /// <summary>
        /// Fills the passed instance from the form and marks failing validators. It calls
        /// SiteSettingsManager.Save only if Page.IsValid holds at the end. The instance is modified
        /// even when nothing is saved. Being protected virtual, a subclass can replace it.
        /// </summary>
        protected virtual void SaveSettings(SiteSettings settings)
        {
            settings.SiteName = siteName.Text;
            settings.SiteDescription = siteDescription.Text;
            settings.SiteTheme = siteThemes.SelectedValue;
            settings.EnableCensorship = enableCensorship.SelectedValue;
            settings.SearchMetaDescription = searchMetaDescription.Text;
            settings.SearchMetaKeywords = searchMetaKeywords.Text;
            settings.EnableAds = enableAds.SelectedValue;

            settings.EnableUserAD = EnableUserAD.SelectedValue;
            settings.EnableClubAD = EnableClubAD.SelectedValue;
            settings.EnablePoints = EnablePoints.SelectedValue;
            // The posted value must be a VerifyCodeOption member name. DataBind builds its items
            // that way.
            settings.VerifyCodeOption = (VerifyCodeOption)Enum.Parse(typeof(VerifyCodeOption), VerifyCodeOptionSettings.SelectedValue);
            settings.OpenNewWindowInUserStory = OpenNewWindowInUserStory.SelectedValue;
            settings.EnableSelectAllUserInUserSelector = EnableSelectAllUserInUserSelector.SelectedValue;

            //首先保证数据合法
            bool validation = true;
            //保证用户名最大长度格式正确
            try
            {
                // The value is assigned before its range check. "0" parses and lands in settings
                // while its validator fails, so the save is still blocked. Empty, non-numeric or
                // overflowing text throws before assignment, so the catch marks the validator and
                // the property keeps its loaded value.
                settings.UserNameMaxLength = int.Parse(userNameMaxLength.Text);
                // validation is only a scratch flag. The validators' IsValid flags decide the
                // outcome, and max and min are each checked on their own.
                validation = int.Parse(userNameMaxLength.Text) >= 1;
                if (!validation)
                {
                    ((RequiredFieldValidator)FindControl("UserNameMaxLengthValidator")).IsValid = false;
                }
            }
            catch
            {
                ((RequiredFieldValidator)FindControl("UserNameMaxLengthValidator")).IsValid = false;
            }
            //保证用户名最小长度格式正确
            try
            {
                // Same rule as the maximum: text that does not parse, or a value below 1, fails
                // UserNameMinLengthValidator.
                settings.UserNameMinLength = int.Parse(userNameMinLength.Text);
                validation = int.Parse(userNameMinLength.Text) >= 1;
                if (!validation)
                {
                    ((RequiredFieldValidator)FindControl("UserNameMinLengthValidator")).IsValid = false;
                }
            }
            catch
            {
                ((RequiredFieldValidator)FindControl("UserNameMinLengthValidator")).IsValid = false;
            }
            // The three patterns are copied exactly as typed.
            settings.UserNameRegex = userNameRegex.Text;
            settings.PasswordRegex = passwordRegex.Text;
            settings.EmailRegex = emailRegex.Text;
            settings.EnableBannedUsersToLogin = enableBannedUsersToLogin.SelectedValue;
            settings.AdminEmailAddress = adminEmailAddress.Text;
            settings.NoReplyEmailAddress = noReplyEmailAddress.Text;
            // Casting an int to an enum does not check that the value is a defined member.
            settings.AccountActivation = (AccountActivation)int.Parse(accountActivation.SelectedValue);
            settings.UserPasswordFormat = (UserPasswordFormat)Enum.Parse(typeof(UserPasswordFormat), UserPasswordFormat.SelectedValue);
            settings.DisplayNameType = (DisplayNameType)Enum.Parse(typeof(DisplayNameType), DisplayNameType.SelectedValue);

            settings.EnableAnonymousUserPosting = enableAnonymousUserPosting.SelectedValue;
            settings.EnableTrackPostsByIP = enableTrackPostsByIP.SelectedValue;
            settings.DisplayPostIP = displayPostIP.SelectedValue;
            settings.DisplayPostIPAdminsModeratorsOnly = displayPostIPAdminsModeratorsOnly.SelectedValue;
            settings.WatermarkType = (WatermarkType)Enum.Parse(typeof(WatermarkType), WatermarkType.SelectedValue);
            // Fully qualified because this WatermarkPosition enum lives in SpaceBuilder.Utils.
            settings.WatermarkPosition = (SpaceBuilder.Utils.WatermarkPosition)Enum.Parse(typeof(SpaceBuilder.Utils.WatermarkPosition), WatermarkPosition.SelectedValue);
            settings.WatermarkText = WatermarkText.Text;
            settings.WatermarkImageName = WatermarkImageName.Text;
            // These watermark fields have no validator in the skin, so a parse failure marks a
            // validator added to the page instead.
            try
            {
                // One try block covers all four fields, so the first failed parse skips the rest.
                // For example, width "120" with height "abc" stores 120. Height, alpha and quality
                // then keep their loaded values, and the page fails validation. No range is
                // checked here.
                settings.WatermarkMinWidth = int.Parse(WatermarkMinWidth.Text);
                settings.WatermarkMinHeight = int.Parse(WatermarkMinHeight.Text);
                // float.Parse reads the text with the current thread culture, matching how
                // DataBind wrote it.
                settings.WatermarkAlpha = float.Parse(WatermarkAlpha.Text);
                settings.WatermarkQuality = int.Parse(WatermarkQuality.Text);
            }
            catch
            {
                // A validator created already failed and added to Page.Validators makes
                // Page.IsValid false, which blocks the save below and in Save_Click.
                CustomValidator watermarkValidator = new CustomValidator();
                watermarkValidator.IsValid = false;
                Page.Validators.Add(watermarkValidator);
            }
            settings.EnableWatermarkForForumAttachment = EnableWatermarkForForumAttachment.SelectedValue;
            settings.EnableWatermarkForBlogAttachment = EnableWatermarkForBlogAttachment.SelectedValue;
            settings.EnableWatermarkForGallery = EnableWatermarkForGallery.SelectedValue;
            settings.EnableWatermarkForEventPhoto = EnableWatermarkForEventPhoto.SelectedValue;
            settings.EnableEmail = enableEmail.SelectedValue;
            //保证邮箱发送间隔格式正确
            try
            {
                // The lower bound is -1, not 1. For example, "-1" and "0" pass, while "-2" fails
                // emailThrottleValidator.
                settings.EmailThrottle = int.Parse(emailThrottle.Text);
                validation = int.Parse(emailThrottle.Text) >= -1;
                if (!validation)
                    ((RequiredFieldValidator)FindControl("emailThrottleValidator")).IsValid = false;
            }
            catch
            {
                ((RequiredFieldValidator)FindControl("emailThrottleValidator")).IsValid = false;
            }
            //保证SmtpServerPort格式正确
            try
            {
                // The port must parse and be at least 1. For example, "0" fails and "587" passes,
                // and no upper bound is checked here.
                settings.SmtpServerPort = int.Parse(smtpServerPort.Text);
                validation = int.Parse(smtpServerPort.Text) >= 1;
                if (!validation)
                {
                    ((RequiredFieldValidator)FindControl("SmtpServerPortValidator")).IsValid = false;
                }
            }
            catch
            {
                ((RequiredFieldValidator)FindControl("SmtpServerPortValidator")).IsValid = false;
            }
            settings.SmtpServer = smtpServer.Text;
            settings.SmtpServerRequiredLogin = smtpServerRequiredLogin.SelectedValue;
            settings.SmtpServerUserName = smtpServerUserName.Text;
            settings.SmtpServerUserNamePostfix = smtpServerUserNamePostfix.Text;
            settings.SmtpServerPassword = smtpServerPassword.Text;
            settings.SmtpServerEnableSsl = smtpServerEnableSsl.SelectedValue;
            //如果需要SMTP登录
            if (settings.SmtpServerRequiredLogin)
            {
                //如果登录用户名为空，输出错误信息
                validation = !(settings.SmtpServerUserName.Trim() == String.Empty);
                // Trim makes a user name of only spaces count as empty. TextBox.Text gives an
                // empty string rather than null when unset.
                if (!validation)
                    smtpServerUserNameValidator.IsValid = false;
                else
                    smtpServerUserNameValidator.IsValid = true;

                //如果登录密码为空，输出错误信息
                validation = !(settings.SmtpServerPassword.Trim() == String.Empty);
                if (!validation)
                    smtpServerPasswordValidator.IsValid = false;
                else
                    smtpServerPasswordValidator.IsValid = true;
            }
            else
            {
                // Setting both to true clears any failure the validators' own server-side check
                // recorded before the click. Without this, empty credentials would block saving
                // even with SMTP login turned off.
                smtpServerUserNameValidator.IsValid = true;
                smtpServerPasswordValidator.IsValid = true;
            }

            // The integer value of the selected item is cast to EmailSendFromType, mirroring
            // DataBind.
            settings.EmailSendFromType = (EmailSendFromType)int.Parse(emailSendFromType.SelectedValue);
            //仅在设置校验成功后保存设置

            validation = Page.IsValid;
            // Save runs only here. An invalid form leaves the stored settings unchanged, though
            // the passed instance has already been modified.
            if (validation)
                SiteSettingsManager.Save(settings);
        }

        /// <summary>
        /// Takes the SettingsID from the current settings and saves the given instance with no
        /// validation.
        /// </summary>
        protected virtual void ResetSettings(SiteSettings settings)
        {
            SiteSettings currentSettings = SiteSettingsManager.GetSiteSettings();
            // Copying the ID makes the defaults saved by the next line carry the current record's
            // SettingsID.
            settings.SettingsID = currentSettings.SettingsID;
            SiteSettingsManager.Save(settings);
        }

        #endregion
    }
}
