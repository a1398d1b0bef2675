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
        /// 是否可以进入后台管理
        /// Whether the user may enter the administration console.
        /// </summary>
        public bool AllowViewControlPanel
        {
            get { return IsAdministrator; }
        }

        #endregion

        #region 用户类型和联系方式 User type and contact details

        private UserType userType = UserType.User;
        /// <summary>
        /// 用户类型；个人用户是 PersonUser，企业用户是 CompanyUser
        /// The kind of user: a PersonUser is Person, a CompanyUser is Company.
        /// </summary>
        public UserType UserType
        {
            get { return userType; }
            set { userType = value; }
        }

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
    }
}
