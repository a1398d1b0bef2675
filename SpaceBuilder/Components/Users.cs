using System;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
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

            if (user == null || !PasswordMatches(user.Password, user.PasswordFormat, password))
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
            if (format == UserPasswordFormat.EncryptedFromMembership)
                return Convert.ToBase64String(MachineKey.Protect(Encoding.Unicode.GetBytes(password), PasswordPurpose));
            if (format == UserPasswordFormat.EncryptedFromSpaceBuilder)
                return EncryptWithSiteKey(password);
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

        #region 后台管理用到的成员 Members the console uses

        /// <summary>
        /// 密码的最小长度
        /// The shortest password allowed.
        /// </summary>
        public static readonly int MinRequiredPasswordLength = 6;

        /// <summary>
        /// 密码是否符合要求（长度和站点设置中的 PasswordRegex）；不符合时 message 说明原因
        /// Whether a password is acceptable: long enough and matching the site settings'
        /// PasswordRegex; when not, message tells why.
        /// </summary>
        public static bool PasswordIsMembershipCompliant(string password, ref string message)
        {
            if (string.IsNullOrEmpty(password) || password.Length < MinRequiredPasswordLength)
            {
                message = string.Format("密码不能少于{0}个字符", MinRequiredPasswordLength);
                return false;
            }
            string regex = SiteSettingsManager.GetSiteSettings().PasswordRegex;
            if (!string.IsNullOrEmpty(regex) && !System.Text.RegularExpressions.Regex.IsMatch(password, regex))
            {
                message = "密码包含非法字符";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 保存用户的帐号信息（不含密码）
        /// Stores a user's account, the password apart.
        /// </summary>
        public static void UpdateUser(User user)
        {
            CommonDataProvider.Instance().UpdateUser(user);
            WebCache.Remove("User:" + user.UserID);
        }

        /// <summary>
        /// 保存用户的密码（Password 已是存储形式）
        /// Stores the user's password, which is in its stored form.
        /// </summary>
        internal static void UpdatePassword(User user)
        {
            CommonDataProvider.Instance().UpdatePassword(user.UserID, user.Password, user.PasswordFormat);
            WebCache.Remove("User:" + user.UserID);
        }

        /// <summary>
        /// 删除用户：删除用户的内容，不能删除的（被其他数据引用的）转给 adminUserName 指定的用户
        /// Deletes a user and the user's content; what cannot be deleted (other data refers to
        /// it) goes to the user named adminUserName.
        /// </summary>
        public static DeleteUserStatus DeleteUser(int userID, string adminUserName)
        {
            return DeleteUser(userID, adminUserName, false);
        }

        /// <summary>
        /// 删除用户，用户的内容全部转给 newUserName 指定的用户
        /// Deletes a user and hands all the user's content to the user named newUserName.
        /// </summary>
        public static DeleteUserStatus DeleteUserAndReassignContent(int userID, string newUserName)
        {
            return DeleteUser(userID, newUserName, true);
        }

        private static DeleteUserStatus DeleteUser(int userID, string newUserName, bool reassignContent)
        {
            DeleteUserStatus status = CommonDataProvider.Instance().DeleteUser(userID, newUserName, reassignContent);
            WebCache.Remove("User:" + userID);
            WebCache.Remove("UserRoles:" + userID);
            return status;
        }

        /// <summary>
        /// 按条件查询个人用户，分页
        /// A page of the persons that meet the query's conditions.
        /// </summary>
        public static TunyNet.Data.Utils.PagingDataSet<PersonUser> GetPersonUsers(PersonUserQuery query)
        {
            return CommonDataProvider.Instance().GetPersonUsers(query);
        }

        #endregion

        #region 会员的列表 Lists of members

        /// <summary>
        /// 按条件查询个人用户；会员的列表总是从数据库读取，cacheable 和 flush 与其他列表的读取方法一致，这里不起作用
        /// The persons that meet the query's conditions. Members' lists are always read from the
        /// database; cacheable and flush are taken as the other lists' readers take them and change
        /// nothing here.
        /// </summary>
        public static TunyNet.Data.Utils.PagingDataSet<PersonUser> GetPersonUsers(PersonUserQuery query, bool cacheable, bool flush)
        {
            return GetPersonUsers(query);
        }

        #endregion

        #region 加密的密码 Encrypted passwords

        /// <summary>
        /// MachineKey.Protect 加密密码的用途
        /// The purpose under which MachineKey.Protect encrypts passwords.
        /// </summary>
        private static readonly string PasswordPurpose = "SpaceBuilder.Password";

        /// <summary>
        /// 把加密保存的密码还原成明文；明文和哈希的格式原样返回
        /// Turns an encrypted password back into clear text; the clear and hashed forms come back
        /// as they are.
        /// </summary>
        public static string DecodePassword(string storedPassword, UserPasswordFormat format)
        {
            if (format == UserPasswordFormat.EncryptedFromMembership)
                return Encoding.Unicode.GetString(MachineKey.Unprotect(Convert.FromBase64String(storedPassword), PasswordPurpose));
            if (format == UserPasswordFormat.EncryptedFromSpaceBuilder)
            {
                byte[] data = Convert.FromBase64String(storedPassword);
                using (Aes aes = SiteAes())
                {
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, iv))
                        return Encoding.Unicode.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
            return storedPassword;
        }

        /// <summary>
        /// 明文密码 password 是否就是按 format 保存的 storedPassword（加密的先解密再比较）
        /// Whether the clear password is the one stored as storedPassword in format; an encrypted
        /// one is decrypted to compare.
        /// </summary>
        public static bool PasswordMatches(string storedPassword, UserPasswordFormat format, string password)
        {
            if (format == UserPasswordFormat.EncryptedFromMembership || format == UserPasswordFormat.EncryptedFromSpaceBuilder)
            {
                try
                {
                    return DecodePassword(storedPassword, format) == password;
                }
                catch (CryptographicException)
                {
                    return false;
                }
            }
            return storedPassword == EncodePassword(password, format);
        }

        /// <summary>
        /// 用站点的 AES 密钥加密，随机的初始向量放在密文前面，Base64 编码
        /// Encrypts with the site's AES key, a random IV before the cipher text, in Base64.
        /// </summary>
        private static string EncryptWithSiteKey(string password)
        {
            using (Aes aes = SiteAes())
            {
                aes.GenerateIV();
                byte[] clear = Encoding.Unicode.GetBytes(password);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(clear, 0, clear.Length);
                    byte[] data = new byte[aes.IV.Length + cipher.Length];
                    Array.Copy(aes.IV, data, aes.IV.Length);
                    Array.Copy(cipher, 0, data, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(data);
                }
            }
        }

        private static Aes SiteAes()
        {
            byte[] key = SBConfiguration.Instance().PasswordEncryptionKey;
            if (key == null)
                throw new SBException(SBExceptionType.ConfigurationError, "TunyNet.config has no passwordEncryptionKey in TunyNet/SpaceBuilder/Core");
            Aes aes = Aes.Create();
            aes.Key = key;
            return aes;
        }

        #endregion
    }
}
