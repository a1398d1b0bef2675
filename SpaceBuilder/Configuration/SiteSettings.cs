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
    }
}
