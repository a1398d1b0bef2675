using System;
using System.Collections.Generic;
using TunyNet.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 版块的基类（博客、文件库、相册、论坛版块），带有按角色的权限
    /// Base of the sections (weblogs, file galleries, photo galleries, forums), with permissions
    /// by role.
    /// </summary>
    [Serializable]
    public abstract class Section : ExtendedAttributes
    {
        #region 属性 Properties

        private int sectionID = 0;
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }

        private string applicationKey = string.Empty;
        /// <summary>
        /// 应用中标识版块的键，例如博客所有者的用户名
        /// The key of the section in its application, such as a weblog owner's user name.
        /// </summary>
        public string ApplicationKey
        {
            get { return applicationKey; }
            set { applicationKey = value; }
        }

        private string sectionName = string.Empty;
        public string SectionName
        {
            get { return sectionName; }
            set { sectionName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private bool isActive = true;
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        private bool isSearchable = true;
        public bool IsSearchable
        {
            get { return isSearchable; }
            set { isSearchable = value; }
        }

        private bool enableAnonymousPosting = false;
        public bool EnableAnonymousPosting
        {
            get { return enableAnonymousPosting; }
            set { enableAnonymousPosting = value; }
        }

        private DateTime createDate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        private DateTime mostRecentPostDate = DateTime.MinValue;
        public DateTime MostRecentPostDate
        {
            get { return mostRecentPostDate; }
            set { mostRecentPostDate = value; }
        }

        public abstract ApplicationType ApplicationType { get; }

        #endregion

        #region 权限 Permissions

        /// <summary>
        /// 没有角色设置时的权限（全部不允许）
        /// The permission before any role's is merged in: nothing allowed.
        /// </summary>
        public abstract PermissionBase DefaultRolePermission { get; }

        /// <summary>
        /// 版块所有者的权限，没有所有者的版块为null
        /// The owner's permission; null for sections that have no owner.
        /// </summary>
        public virtual PermissionBase OwnerPermission
        {
            get { return null; }
        }

        /// <summary>
        /// 各角色的权限，按小写的角色名索引
        /// Each role's permission, by lower-case role name.
        /// </summary>
        public abstract Dictionary<string, PermissionBase> PermissionSet { get; set; }

        /// <summary>
        /// 用户在版块中的权限
        /// The user's permission in the section.
        /// </summary>
        public abstract PermissionBase ResolvePermission(User user);

        public abstract AccessCheckDelegate AccessCheck { get; }

        public abstract ValidatePermissionsDelegate ValidatePermissions { get; }

        #endregion

        #region 树和统计 Tree and statistics

        private int parentID = 0;
        /// <summary>
        /// 父版块的ID，顶级版块为0
        /// The parent section's ID; 0 for a top-level section.
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private int clubID = 0;
        /// <summary>
        /// 所属圈子（版块组）的ID，不属于圈子时为0
        /// The club (forum group) the section belongs to; 0 for none.
        /// </summary>
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private int groupID = 0;
        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        private int sortOrder = 0;
        public int SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private int mostRecentThreadID = 0;
        public int MostRecentThreadID
        {
            get { return mostRecentThreadID; }
            set { mostRecentThreadID = value; }
        }

        private int mostRecentPostID = 0;
        public int MostRecentPostID
        {
            get { return mostRecentPostID; }
            set { mostRecentPostID = value; }
        }

        private string mostRecentPostSubject = string.Empty;
        public string MostRecentPostSubject
        {
            get { return mostRecentPostSubject; }
            set { mostRecentPostSubject = value; }
        }

        private string mostRecentPostAuthor = string.Empty;
        public string MostRecentPostAuthor
        {
            get { return mostRecentPostAuthor; }
            set { mostRecentPostAuthor = value; }
        }

        private int mostRecentPostAuthorID = 0;
        public int MostRecentPostAuthorID
        {
            get { return mostRecentPostAuthorID; }
            set { mostRecentPostAuthorID = value; }
        }

        #endregion
    }
}
