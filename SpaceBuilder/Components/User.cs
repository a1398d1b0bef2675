using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点用户；UserID 不大于 0 的是匿名用户
    /// A user of the site; a UserID of 0 or less is the anonymous user.
    /// </summary>
    [Serializable]
    public class User
    {
        #region 属性 Properties

        private int userID = 0;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private string userName = string.Empty;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password = string.Empty;
        /// <summary>
        /// 密码（按 PasswordFormat 存储的形式）
        /// The password, as stored in PasswordFormat.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private UserPasswordFormat passwordFormat = UserPasswordFormat.Clear;
        public UserPasswordFormat PasswordFormat
        {
            get { return passwordFormat; }
            set { passwordFormat = value; }
        }

        private string email = string.Empty;
        /// <summary>
        /// 登录用的电子邮件地址
        /// The e-mail address the user signs in with.
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private UserType userType = UserType.Person;
        public UserType UserType
        {
            get { return userType; }
            set { userType = value; }
        }

        private string nickName = string.Empty;
        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }

        /// <summary>
        /// 显示名：优先采用昵称，没有昵称时用 UserName
        /// The name shown: the nick name, or the UserName when there is none.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(nickName) ? userName : nickName; }
        }

        private UserAccountStatus accountStatus = UserAccountStatus.Normal;
        public UserAccountStatus AccountStatus
        {
            get { return accountStatus; }
            set { accountStatus = value; }
        }

        public bool IsAnonymous
        {
            get { return userID <= 0; }
        }

        #endregion

        #region 角色 Roles

        private string[] roleNames = null;
        private bool IsInRole(string roleName)
        {
            if (IsAnonymous)
                return false;
            if (roleNames == null)
                roleNames = Roles.GetUserRoleNames(userID);
            return Array.Exists(roleNames, r => string.Equals(r, roleName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 是否系统管理员
        /// Whether the user is in the system administrators' role.
        /// </summary>
        public bool IsAdministrator
        {
            get { return IsInRole(Roles.SystemAdministrator); }
        }

        /// <summary>
        /// 是否博客管理员（系统管理员也是）
        /// Whether the user administers the weblogs; system administrators do.
        /// </summary>
        public bool IsBlogAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.BlogAdministrator); }
        }

        /// <summary>
        /// 是否可以进入后台管理（各项内容的管理员也可以）
        /// Whether the user may enter the administration console; the administrators of each
        /// part of the content may too.
        /// </summary>
        public bool AllowViewControlPanel
        {
            get
            {
                return IsAdministrator || IsBlogAdministrator || IsMemberAdministrator || IsMessageAdministrator
                    || IsNewsAdministrator || IsContentAdministrator || IsUserDomainAdministrator || IsForumAdministrator
                    || IsClubAdministrator || IsEventAdministrator || IsGalleryAdministrator || IsFileAdministrator || IsBookmarkAdministrator;
            }
        }

        /// <summary>
        /// 是否文件库管理员（系统管理员也是）
        /// Whether the user administers the file galleries; system administrators do.
        /// </summary>
        public bool IsFileAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.FileAdministrator); }
        }

        /// <summary>
        /// 是否相册管理员（系统管理员也是）
        /// Whether the user administers the photo galleries; system administrators do.
        /// </summary>
        public bool IsGalleryAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.GalleryAdministrator); }
        }

        #endregion

        #region 联系方式 Contact details

        private string publicEmail = string.Empty;
        /// <summary>
        /// 公开的电子邮件
        /// The e-mail address shown to others.
        /// </summary>
        public string PublicEmail
        {
            get { return publicEmail; }
            set { publicEmail = value; }
        }

        private string mobile = string.Empty;
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        private string msnIM = string.Empty;
        public string MsnIM
        {
            get { return msnIM; }
            set { msnIM = value; }
        }

        private string yahooIM = string.Empty;
        public string YahooIM
        {
            get { return yahooIM; }
            set { yahooIM = value; }
        }

        private string qqIM = string.Empty;
        public string QQIM
        {
            get { return qqIM; }
            set { qqIM = value; }
        }

        private string skypeIM = string.Empty;
        public string SkypeIM
        {
            get { return skypeIM; }
            set { skypeIM = value; }
        }

        #endregion

        #region 应用管理员 Application administrators

        /// <summary>
        /// 是否论坛管理员（系统管理员也是）
        /// Whether the user administers the forums; system administrators do.
        /// </summary>
        public bool IsForumAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.ForumAdministrator); }
        }

        /// <summary>
        /// 是否圈子管理员（系统管理员也是）
        /// Whether the user administers the clubs; system administrators do.
        /// </summary>
        public bool IsClubAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.ClubAdministrator); }
        }

        /// <summary>
        /// 是否活动管理员（系统管理员也是）
        /// Whether the user administers the events; system administrators do.
        /// </summary>
        public bool IsEventAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.EventAdministrator); }
        }

        /// <summary>
        /// 是否新闻管理员（系统管理员也是）
        /// Whether the user administers the site news; system administrators do.
        /// </summary>
        public bool IsNewsAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.NewsAdministrator); }
        }

        #endregion

        #region 后台管理用到的成员 Members the console uses

        private DateTime dateCreated = DateTime.Now;
        /// <summary>
        /// 注册日期
        /// When the user registered.
        /// </summary>
        public DateTime DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }

        private UserStatistics statistics = new UserStatistics();
        /// <summary>
        /// 积分和等级
        /// The user's points and rank.
        /// </summary>
        public UserStatistics Statistics
        {
            get { return statistics; }
            set { statistics = value; }
        }

        /// <summary>
        /// 修改密码：oldPassword 与当前密码（Password 中的明文或存储形式）相符时，按站点设置的格式保存新密码
        /// Changes the password: when oldPassword matches the current one (Password, in clear or
        /// as stored), the new one is stored in the site's format. True when it was changed.
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            if (IsAnonymous || (password != oldPassword && !Users.PasswordMatches(password, passwordFormat, oldPassword)))
                return false;
            passwordFormat = SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().UserPasswordFormat;
            password = Users.EncodePassword(newPassword, passwordFormat);
            Users.UpdatePassword(this);
            return true;
        }

        /// <summary>
        /// 是否会员管理员（系统管理员也是）
        /// Whether the user administers the members; system administrators do.
        /// </summary>
        public bool IsMemberAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.MemberAdministrator); }
        }

        /// <summary>
        /// 是否消息管理员（系统管理员也是）
        /// Whether the user administers the site's private messages; system administrators do.
        /// </summary>
        public bool IsMessageAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.MessageAdministrator); }
        }

        /// <summary>
        /// 是否用户空间管理员（系统管理员也是）
        /// Whether the user administers the members' spaces; system administrators do.
        /// </summary>
        public bool IsUserDomainAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.UserDomainAdministrator); }
        }

        /// <summary>
        /// 用户空间中的菜单是否被关闭；用户还没有菜单设置，全部开启
        /// Whether a menu of the user's domain is turned off; users keep no menu settings yet,
        /// so all are on.
        /// </summary>
        public bool UserDomainMenuIsDisabled(UserDomainMenuType menuType)
        {
            return false;
        }

        /// <summary>
        /// 等级的名称，例如 "0级"
        /// The rank's name, such as "0级".
        /// </summary>
        public string RankName
        {
            get { return string.Format("{0}级", Statistics.Rank); }
        }

        #endregion

        /// <summary>
        /// 是否内容管理员（推荐的管理者，系统管理员也是）
        /// Whether the user administers the site's content, its commendations; system
        /// administrators do.
        /// </summary>
        public bool IsContentAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.ContentAdministrator); }
        }

        /// <summary>
        /// 是否网摘管理员（系统管理员也是）
        /// Whether the user administers the bookmarks; system administrators do.
        /// </summary>
        public bool IsBookmarkAdministrator
        {
            get { return IsAdministrator || IsInRole(Roles.BookmarkAdministrator); }
        }

        private string commonName = string.Empty;
        /// <summary>
        /// 真实姓名
        /// The person's real name.
        /// </summary>
        public string CommonName
        {
            get { return commonName; }
            set { commonName = value; }
        }
    }
}
