using System;
using System.Xml.Serialization;
using SpaceBuilder.Components;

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
    }
}
