/*
 * A person's account in full: the inherited user plus home, work and account details, marked
 * Serializable so the whole object can be serialized. Each property is a plain get and set over a
 * private field that carries the default a new object starts with; no setter checks or converts
 * what it is given. The constructor fixes the user type, so code that only holds a User can tell
 * that it is a person. IsBanned is the one value worked out rather than stored, and it reads the
 * inherited account status.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 个人用户：用户加上个人资料
    /// A person: a user with a person's profile.
    /// </summary>
    [Serializable]
    public class PersonUser : User
    {
        public PersonUser()
        {
            // The base User constructor body runs before this one, so whatever type it set is
            // replaced here with Person.
            UserType = UserType.Person;
        }

        #region 个人资料 Profile

        /// <summary>
        /// A new person's gender is Gender.X until a value is set.
        /// </summary>
        private Gender gender = Gender.X;
        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        /// <summary>
        /// This and the other text fields start as empty strings, but their setters keep null if
        /// null is assigned, so readers cannot rely on a non-null value.
        /// </summary>
        private string homeTel = string.Empty;
        public string HomeTel
        {
            get { return homeTel; }
            set { homeTel = value; }
        }

        private string homeFax = string.Empty;
        public string HomeFax
        {
            get { return homeFax; }
            set { homeFax = value; }
        }

        /// <summary>
        /// Holds an area's ID, not its name; 0 until an area is set.
        /// </summary>
        private int nowAreaID;
        /// <summary>
        /// 现居地区
        /// The area the person lives in.
        /// </summary>
        public int NowAreaID
        {
            get { return nowAreaID; }
            set { nowAreaID = value; }
        }

        private string personAddress = string.Empty;
        public string PersonAddress
        {
            get { return personAddress; }
            set { personAddress = value; }
        }

        private string personPostcode = string.Empty;
        public string PersonPostcode
        {
            get { return personPostcode; }
            set { personPostcode = value; }
        }

        private string webAddress = string.Empty;
        /// <summary>
        /// 个人主页
        /// The person's web page.
        /// </summary>
        public string WebAddress
        {
            get { return webAddress; }
            set { webAddress = value; }
        }

        #endregion

        #region 工作资料 Work

        private string title = string.Empty;
        /// <summary>
        /// 职位
        /// Job title.
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string companyName = string.Empty;
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        private string workTel = string.Empty;
        public string WorkTel
        {
            get { return workTel; }
            set { workTel = value; }
        }

        private string companyFax = string.Empty;
        public string CompanyFax
        {
            get { return companyFax; }
            set { companyFax = value; }
        }

        private int companyAreaID;
        public int CompanyAreaID
        {
            get { return companyAreaID; }
            set { companyAreaID = value; }
        }

        private string companyAddress = string.Empty;
        public string CompanyAddress
        {
            get { return companyAddress; }
            set { companyAddress = value; }
        }

        private string companyPostcode = string.Empty;
        public string CompanyPostcode
        {
            get { return companyPostcode; }
            set { companyPostcode = value; }
        }

        private string companyWebAddress = string.Empty;
        public string CompanyWebAddress
        {
            get { return companyWebAddress; }
            set { companyWebAddress = value; }
        }

        #endregion

        #region 帐号 Account

        /// <summary>
        /// Starts at the moment the object is built, so a new object looks as if the person has
        /// just signed in until a stored value is assigned.
        /// </summary>
        private DateTime lastLoginDate = DateTime.Now;
        public DateTime LastLoginDate
        {
            get { return lastLoginDate; }
            set { lastLoginDate = value; }
        }

        /// <summary>
        /// Avatars count as approved unless this is set to false.
        /// </summary>
        private bool isAvatarApproved = true;
        /// <summary>
        /// 头像是否通过审核
        /// Whether the avatar was approved.
        /// </summary>
        public bool IsAvatarApproved
        {
            get { return isAvatarApproved; }
            set { isAvatarApproved = value; }
        }

        /// <summary>
        /// False by default, so nobody is made to sign in again until this is set.
        /// </summary>
        private bool forceLogin = false;
        /// <summary>
        /// 是否要求重新登录
        /// Whether the person must sign in again.
        /// </summary>
        public bool ForceLogin
        {
            get { return forceLogin; }
            set { forceLogin = value; }
        }

        private bool enableAvatar = true;
        public bool EnableAvatar
        {
            get { return enableAvatar; }
            set { enableAvatar = value; }
        }

        /// <summary>
        /// Members are listed by default; PersonUserQuery leaves them out of a query only when they
        /// are hidden and IncludeHiddenUsers is false.
        /// </summary>
        private bool enableDisplayInMemberList = true;
        /// <summary>
        /// 是否在会员列表中显示
        /// Whether the person is shown in the member list.
        /// </summary>
        public bool EnableDisplayInMemberList
        {
            get { return enableDisplayInMemberList; }
            set { enableDisplayInMemberList = value; }
        }

        /// <summary>
        /// Defaults to the time of construction, so on a new object any ban already ends at the
        /// moment it is made.
        /// </summary>
        private DateTime bannedUntil = DateTime.Now;
        /// <summary>
        /// 封禁到何时
        /// When the ban ends.
        /// </summary>
        public DateTime BannedUntil
        {
            get { return bannedUntil; }
            set { bannedUntil = value; }
        }

        /// <summary>
        /// Other until a reason is set.
        /// </summary>
        private UserBanReason banReason = UserBanReason.Other;
        public UserBanReason BanReason
        {
            get { return banReason; }
            set { banReason = value; }
        }

        /// <summary>
        /// 是否处于封禁状态
        /// Whether the account is banned.
        /// </summary>
        public bool IsBanned
        {
            // Only the inherited AccountStatus decides this; BannedUntil is not read here. An
            // account with status Banned counts as banned even after its BannedUntil has passed,
            // and a future BannedUntil alone does not make it banned.
            get { return AccountStatus == UserAccountStatus.Banned; }
        }

        #endregion
    }
}
