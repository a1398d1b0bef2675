using System;
using System.Xml.Serialization;
using System.IO;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点设置，以XML形式保存在数据库中
    /// The site's settings, kept in the database as XML.
    /// </summary>
    [Serializable]
    [XmlRoot("SiteSettings")]
    public class SiteSettings
    {
        private int settingsID = 1;
        [XmlIgnore]
        public int SettingsID
        {
            get { return settingsID; }
            set { settingsID = value; }
        }

        private string siteName = "SpaceBuilder";
        /// <summary>
        /// 站点名称
        /// The site's name.
        /// </summary>
        public string SiteName
        {
            get { return siteName; }
            set { siteName = value; }
        }

        private string siteTheme = "Default";
        /// <summary>
        /// 前台的主题
        /// The public site's theme.
        /// </summary>
        public string SiteTheme
        {
            get { return siteTheme; }
            set { siteTheme = value; }
        }

        private string manageTheme = "Default";
        /// <summary>
        /// 后台管理的主题
        /// The administration console's theme.
        /// </summary>
        public string ManageTheme
        {
            get { return manageTheme; }
            set { manageTheme = value; }
        }

        private UserPasswordFormat userPasswordFormat = UserPasswordFormat.HashedFromMembership;
        /// <summary>
        /// 新密码的保存格式
        /// How new passwords are stored.
        /// </summary>
        public UserPasswordFormat UserPasswordFormat
        {
            get { return userPasswordFormat; }
            set { userPasswordFormat = value; }
        }

        private bool enableAnonymousUserPosting = false;
        /// <summary>
        /// 是否允许匿名用户发帖和评论
        /// Whether anonymous users may post and comment.
        /// </summary>
        public bool EnableAnonymousUserPosting
        {
            get { return enableAnonymousUserPosting; }
            set { enableAnonymousUserPosting = value; }
        }

        private bool enableTrackPostsByIP = true;
        /// <summary>
        /// 是否记录发帖人的IP地址
        /// Whether the IP address of who posts is recorded.
        /// </summary>
        public bool EnableTrackPostsByIP
        {
            get { return enableTrackPostsByIP; }
            set { enableTrackPostsByIP = value; }
        }

        #region 水印 Watermarks

        private WatermarkType watermarkType = WatermarkType.None;
        public WatermarkType WatermarkType
        {
            get { return watermarkType; }
            set { watermarkType = value; }
        }

        private string watermarkText = string.Empty;
        public string WatermarkText
        {
            get { return watermarkText; }
            set { watermarkText = value; }
        }

        private string watermarkImageName = "watermark.png";
        /// <summary>
        /// 水印图像的文件名，图像放在 Utility/Watermark 目录中
        /// The watermark image's file name, in the Utility/Watermark folder.
        /// </summary>
        public string WatermarkImageName
        {
            get { return watermarkImageName; }
            set { watermarkImageName = value; }
        }

        [XmlIgnore]
        public string WatermarkImagePhysicalPath
        {
            get { return Path.Combine(GlobalConfig.ConfigFolder, "Utility", "Watermark", watermarkImageName); }
        }

        private WatermarkPosition watermarkPosition = WatermarkPosition.RightBottom;
        public WatermarkPosition WatermarkPosition
        {
            get { return watermarkPosition; }
            set { watermarkPosition = value; }
        }

        private float watermarkAlpha = 0.6f;
        /// <summary>
        /// 水印的不透明度（0 到 1）
        /// The watermark's opacity, 0 to 1.
        /// </summary>
        public float WatermarkAlpha
        {
            get { return watermarkAlpha; }
            set { watermarkAlpha = value; }
        }

        private int watermarkQuality = 85;
        /// <summary>
        /// 加水印后 JPEG 的质量（0 到 100）
        /// The JPEG quality after the watermark, 0 to 100.
        /// </summary>
        public int WatermarkQuality
        {
            get { return watermarkQuality; }
            set { watermarkQuality = value; }
        }

        private int watermarkMinWidth = 300;
        /// <summary>
        /// 宽度大于此值的图片才加水印
        /// Only images wider than this get a watermark.
        /// </summary>
        public int WatermarkMinWidth
        {
            get { return watermarkMinWidth; }
            set { watermarkMinWidth = value; }
        }

        private int watermarkMinHeight = 300;
        public int WatermarkMinHeight
        {
            get { return watermarkMinHeight; }
            set { watermarkMinHeight = value; }
        }

        private bool enableWatermarkForForumAttachment = true;
        public bool EnableWatermarkForForumAttachment
        {
            get { return enableWatermarkForForumAttachment; }
            set { enableWatermarkForForumAttachment = value; }
        }

        private bool enableWatermarkForBlogAttachment = true;
        public bool EnableWatermarkForBlogAttachment
        {
            get { return enableWatermarkForBlogAttachment; }
            set { enableWatermarkForBlogAttachment = value; }
        }

        private bool enableWatermarkForGallery = true;
        public bool EnableWatermarkForGallery
        {
            get { return enableWatermarkForGallery; }
            set { enableWatermarkForGallery = value; }
        }

        private bool enableWatermarkForEventPhoto = true;
        public bool EnableWatermarkForEventPhoto
        {
            get { return enableWatermarkForEventPhoto; }
            set { enableWatermarkForEventPhoto = value; }
        }

        #endregion

        private bool enableBannedUsersToLogin = false;
        /// <summary>
        /// 是否允许被封禁的用户登录
        /// Whether banned users may still sign in.
        /// </summary>
        public bool EnableBannedUsersToLogin
        {
            get { return enableBannedUsersToLogin; }
            set { enableBannedUsersToLogin = value; }
        }

        private bool enableCensorship = true;
        /// <summary>
        /// 是否过滤发表内容中的敏感词
        /// Whether censored words are replaced in what is posted.
        /// </summary>
        public bool EnableCensorship
        {
            get { return enableCensorship; }
            set { enableCensorship = value; }
        }

        #region 用户等级和密码 User ranks and passwords

        private string[] nameOfUserRankTypes = new string[] { "默认", "军衔", "官阶", "武侠", "修仙", "学位", "职称", "星级", "段位", "爵位" };
        /// <summary>
        /// 十种用户等级类别的名称（每种类别给各个等级一套称号）
        /// The names of the ten user rank types, each of which gives the ranks a set of titles.
        /// </summary>
        public string[] NameOfUserRankTypes
        {
            get { return nameOfUserRankTypes; }
            set { nameOfUserRankTypes = value; }
        }

        private bool enableSelectUserRankType = false;
        /// <summary>
        /// 是否允许用户自己选择等级类别
        /// Whether users choose their own rank type.
        /// </summary>
        public bool EnableSelectUserRankType
        {
            get { return enableSelectUserRankType; }
            set { enableSelectUserRankType = value; }
        }

        private string userRankTypesForUserSelect = string.Empty;
        /// <summary>
        /// 用户可以选择的等级类别，逗号分隔的序号（从1开始），例如 "1,3,10"
        /// The rank types users may choose, as comma separated numbers from 1, such as "1,3,10".
        /// </summary>
        public string UserRankTypesForUserSelect
        {
            get { return userRankTypesForUserSelect; }
            set { userRankTypesForUserSelect = value; }
        }

        private UserRankType defaultUserRankType = UserRankType.Type1;
        /// <summary>
        /// 用户不能自己选择时使用的等级类别
        /// The rank type used when users do not choose their own.
        /// </summary>
        public UserRankType DefaultUserRankType
        {
            get { return defaultUserRankType; }
            set { defaultUserRankType = value; }
        }

        private string passwordRegex = @"^[\x21-\x7e]+$";
        /// <summary>
        /// 密码允许的字符（正则表达式），默认为可见的ASCII字符
        /// The characters a password may hold, as a regular expression; by default visible ASCII.
        /// </summary>
        public string PasswordRegex
        {
            get { return passwordRegex; }
            set { passwordRegex = value; }
        }

        #endregion

        private bool enableAds = true;
        /// <summary>
        /// 是否显示广告
        /// Whether advertisements are shown.
        /// </summary>
        public bool EnableAds
        {
            get { return enableAds; }
            set { enableAds = value; }
        }

        private string userNameRegex = "^[A-Za-z0-9_\\u4e00-\\u9fa5]+$";
        /// <summary>
        /// 用户名（和圈子个性域名）的格式
        /// The pattern of user names, and of clubs' domain names.
        /// </summary>
        public string UserNameRegex
        {
            get { return userNameRegex; }
            set { userNameRegex = value; }
        }

        #region 站点设置页 The console's site settings page

        private string siteDescription = string.Empty;
        /// <summary>
        /// 站点的说明
        /// The site's description.
        /// </summary>
        public string SiteDescription
        {
            get { return siteDescription; }
            set { siteDescription = value; }
        }

        private string searchMetaDescription = string.Empty;
        /// <summary>
        /// 页面 meta 中给搜索引擎的说明
        /// The description in the pages' meta tags, for search engines.
        /// </summary>
        public string SearchMetaDescription
        {
            get { return searchMetaDescription; }
            set { searchMetaDescription = value; }
        }

        private string searchMetaKeywords = string.Empty;
        /// <summary>
        /// 页面 meta 中给搜索引擎的关键字
        /// The keywords in the pages' meta tags, for search engines.
        /// </summary>
        public string SearchMetaKeywords
        {
            get { return searchMetaKeywords; }
            set { searchMetaKeywords = value; }
        }

        private bool enableUserAD = true;
        /// <summary>
        /// 是否启用个人广告
        /// Whether users' advertisements are shown.
        /// </summary>
        public bool EnableUserAD
        {
            get { return enableUserAD; }
            set { enableUserAD = value; }
        }

        private bool enableClubAD = true;
        /// <summary>
        /// 是否启用圈子广告
        /// Whether clubs' advertisements are shown.
        /// </summary>
        public bool EnableClubAD
        {
            get { return enableClubAD; }
            set { enableClubAD = value; }
        }

        private bool enablePoints = true;
        /// <summary>
        /// 是否启用积分统计
        /// Whether points are counted.
        /// </summary>
        public bool EnablePoints
        {
            get { return enablePoints; }
            set { enablePoints = value; }
        }

        private VerifyCodeOption verifyCodeOption = VerifyCodeOption.Enabled;
        /// <summary>
        /// 何时要求输入验证码
        /// When a verify code is asked for.
        /// </summary>
        public VerifyCodeOption VerifyCodeOption
        {
            get { return verifyCodeOption; }
            set { verifyCodeOption = value; }
        }

        private bool openNewWindowInUserStory = false;
        /// <summary>
        /// 用户动态中的链接是否在新窗口打开
        /// Whether the links in users' stories open a new window.
        /// </summary>
        public bool OpenNewWindowInUserStory
        {
            get { return openNewWindowInUserStory; }
            set { openNewWindowInUserStory = value; }
        }

        private bool enableSelectAllUserInUserSelector = false;
        /// <summary>
        /// 选择用户时是否可以选择全部用户
        /// Whether the user selector may pick all users.
        /// </summary>
        public bool EnableSelectAllUserInUserSelector
        {
            get { return enableSelectAllUserInUserSelector; }
            set { enableSelectAllUserInUserSelector = value; }
        }

        private AccountActivation accountActivation = AccountActivation.Automatic;
        /// <summary>
        /// 新注册帐号的激活方式
        /// How a newly registered account becomes active.
        /// </summary>
        public AccountActivation AccountActivation
        {
            get { return accountActivation; }
            set { accountActivation = value; }
        }

        private int userNameMaxLength = 32;
        /// <summary>
        /// 用户名的最大长度
        /// The longest user name allowed.
        /// </summary>
        public int UserNameMaxLength
        {
            get { return userNameMaxLength; }
            set { userNameMaxLength = value; }
        }

        private int userNameMinLength = 2;
        /// <summary>
        /// 用户名的最小长度
        /// The shortest user name allowed.
        /// </summary>
        public int UserNameMinLength
        {
            get { return userNameMinLength; }
            set { userNameMinLength = value; }
        }

        private string emailRegex = @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$";
        /// <summary>
        /// 电子邮件地址的格式
        /// The pattern of e-mail addresses.
        /// </summary>
        public string EmailRegex
        {
            get { return emailRegex; }
            set { emailRegex = value; }
        }

        private string adminEmailAddress = string.Empty;
        /// <summary>
        /// 管理员的电子邮件地址
        /// The administrator's e-mail address.
        /// </summary>
        public string AdminEmailAddress
        {
            get { return adminEmailAddress; }
            set { adminEmailAddress = value; }
        }

        private string noReplyEmailAddress = string.Empty;
        /// <summary>
        /// 不接收回复的发件地址
        /// The no-reply address that mail is sent from.
        /// </summary>
        public string NoReplyEmailAddress
        {
            get { return noReplyEmailAddress; }
            set { noReplyEmailAddress = value; }
        }

        private DisplayNameType displayNameType = DisplayNameType.NickNameFirst;
        /// <summary>
        /// 用户显示的名称取自哪里
        /// Where the name shown for a user comes from.
        /// </summary>
        public DisplayNameType DisplayNameType
        {
            get { return displayNameType; }
            set { displayNameType = value; }
        }

        private bool displayPostIP = false;
        /// <summary>
        /// 是否显示发帖人的IP地址
        /// Whether the IP address of who posted is shown.
        /// </summary>
        public bool DisplayPostIP
        {
            get { return displayPostIP; }
            set { displayPostIP = value; }
        }

        private bool displayPostIPAdminsModeratorsOnly = true;
        /// <summary>
        /// 是否只向管理员和版主显示发帖人的IP地址
        /// Whether only administrators and moderators see the IP address of who posted.
        /// </summary>
        public bool DisplayPostIPAdminsModeratorsOnly
        {
            get { return displayPostIPAdminsModeratorsOnly; }
            set { displayPostIPAdminsModeratorsOnly = value; }
        }

        private bool enableEmail = false;
        /// <summary>
        /// 是否发送电子邮件
        /// Whether the site sends mail.
        /// </summary>
        public bool EnableEmail
        {
            get { return enableEmail; }
            set { enableEmail = value; }
        }

        private int emailThrottle = -1;
        /// <summary>
        /// 每次最多发送的邮件数，-1 为不限
        /// The most mails sent at a time; -1 for no limit.
        /// </summary>
        public int EmailThrottle
        {
            get { return emailThrottle; }
            set { emailThrottle = value; }
        }

        private string smtpServer = string.Empty;
        /// <summary>
        /// SMTP 服务器
        /// The SMTP server.
        /// </summary>
        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }

        private int smtpServerPort = 25;
        /// <summary>
        /// SMTP 服务器的端口
        /// The SMTP server's port.
        /// </summary>
        public int SmtpServerPort
        {
            get { return smtpServerPort; }
            set { smtpServerPort = value; }
        }

        private bool smtpServerRequiredLogin = false;
        /// <summary>
        /// SMTP 服务器是否要求登录
        /// Whether the SMTP server asks to sign in.
        /// </summary>
        public bool SmtpServerRequiredLogin
        {
            get { return smtpServerRequiredLogin; }
            set { smtpServerRequiredLogin = value; }
        }

        private string smtpServerUserName = string.Empty;
        /// <summary>
        /// SMTP 登录的用户名
        /// The user name that signs in to the SMTP server.
        /// </summary>
        public string SmtpServerUserName
        {
            get { return smtpServerUserName; }
            set { smtpServerUserName = value; }
        }

        private string smtpServerUserNamePostfix = string.Empty;
        /// <summary>
        /// SMTP 用户名的后缀（如 @example.com）
        /// The SMTP user name's suffix, such as @example.com.
        /// </summary>
        public string SmtpServerUserNamePostfix
        {
            get { return smtpServerUserNamePostfix; }
            set { smtpServerUserNamePostfix = value; }
        }

        private string smtpServerPassword = string.Empty;
        /// <summary>
        /// SMTP 登录的密码
        /// The password that signs in to the SMTP server.
        /// </summary>
        public string SmtpServerPassword
        {
            get { return smtpServerPassword; }
            set { smtpServerPassword = value; }
        }

        private bool smtpServerEnableSsl = false;
        /// <summary>
        /// SMTP 是否使用 SSL
        /// Whether SMTP goes over SSL.
        /// </summary>
        public bool SmtpServerEnableSsl
        {
            get { return smtpServerEnableSsl; }
            set { smtpServerEnableSsl = value; }
        }

        private EmailSendFromType emailSendFromType = EmailSendFromType.NoReplyEmailAddress;
        /// <summary>
        /// 邮件的发件地址
        /// Which address mail is sent from.
        /// </summary>
        public EmailSendFromType EmailSendFromType
        {
            get { return emailSendFromType; }
            set { emailSendFromType = value; }
        }

        #endregion

        /// <summary>
        /// 设置的副本
        /// A copy of the settings.
        /// </summary>
        internal SiteSettings Copy()
        {
            SiteSettings copy = (SiteSettings)MemberwiseClone();
            if (nameOfUserRankTypes != null)
                copy.nameOfUserRankTypes = (string[])nameOfUserRankTypes.Clone();
            return copy;
        }
    }
}
