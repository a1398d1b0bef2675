using System;
using System.Security.Cryptography;
using System.Text;
using TunyNet.Caching;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的业务逻辑
    /// Finding users and checking their passwords.
    /// </summary>
    public static class Users
    {
        /// <summary>
        /// 验证用户名和密码
        /// Checks a user name and password, and the account's status.
        /// </summary>
        public static LoginUserStatus ValidUser(string username, string password)
        {
            User user;
            try
            {
                user = CommonDataProvider.Instance().GetUser(username);
            }
            catch (Exception)
            {
                return LoginUserStatus.SystemException;
            }

            if (user == null || user.Password != EncodePassword(password, user.PasswordFormat))
                return LoginUserStatus.Failed;

            switch (user.AccountStatus)
            {
                case UserAccountStatus.ApprovalPending:
                    return LoginUserStatus.IsCreated;
                case UserAccountStatus.Disapproved:
                    return LoginUserStatus.IsDeny;
                case UserAccountStatus.Banned:
                    return LoginUserStatus.IsBanned;
                default:
                    return LoginUserStatus.Success;
            }
        }

        /// <summary>
        /// 添加用户：密码按站点设置的格式保存，之后触发全局的用户创建事件
        /// Adds a user, with user.Password in clear; the password is stored in the site's format,
        /// then the global modules hear of the new user.
        /// </summary>
        public static User Create(User user)
        {
            user.PasswordFormat = SiteSettingsManager.GetSiteSettings().UserPasswordFormat;
            user.Password = EncodePassword(user.Password, user.PasswordFormat);
            user.UserID = CommonDataProvider.Instance().CreateUser(user);
            GlobalEvents.AfterUserChange(user, ObjectState.Create);
            return user;
        }

        /// <summary>
        /// 按用户名查找用户，找不到时返回null
        /// The user with this name, or null.
        /// </summary>
        public static User FindUserByUsername(string username)
        {
            return CommonDataProvider.Instance().GetUser(username);
        }

        /// <summary>
        /// 按电子邮件查找用户，找不到时返回null
        /// The user with this e-mail address, or null.
        /// </summary>
        public static User FindUserByEmail(string email)
        {
            return CommonDataProvider.Instance().GetUserByEmail(email);
        }

        /// <summary>
        /// 把明文密码转换成存储格式
        /// Turns a clear password into its stored form.
        /// </summary>
        public static string EncodePassword(string password, UserPasswordFormat format)
        {
            if (format == UserPasswordFormat.HashedFromMembership)
            {
                using (SHA1 sha1 = SHA1.Create())
                    return Convert.ToBase64String(sha1.ComputeHash(Encoding.Unicode.GetBytes(password)));
            }
            return password;
        }

        /// <summary>
        /// 按ID获取用户，找不到时返回null；cacheable 时缓存一分钟
        /// The user with this ID, or null; with cacheable it is cached for a minute.
        /// </summary>
        public static User GetUser(int userID, bool cacheable)
        {
            string cacheKey = "User:" + userID;
            User user = cacheable ? WebCache.Get(cacheKey) as User : null;
            if (user == null)
            {
                user = CommonDataProvider.Instance().GetUser(userID);
                if (cacheable)
                    WebCache.Insert(cacheKey, user, WebCache.MinuteFactor);
            }
            return user;
        }
    }
}
