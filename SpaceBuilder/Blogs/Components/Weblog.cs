/*
 * Holds a weblog's counters and settings on top of Section and decides what a user may do in it.
 * ResolvePermission first checks ownership by comparing the user's name with ApplicationKey. The
 * owner gets a fixed permission that is built lazily. Anyone else starts from a fresh default
 * WeblogPermission, and each of their roles' entries from PermissionSet is merged into it.
 * PermissionSet is itself loaded once per instance by SectionID.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 博客：一个用户的博客版块，ApplicationKey 是所有者的用户名
    /// A weblog: one user's blog section, its ApplicationKey the owner's user name.
    /// </summary>
    [Serializable]
    public class Weblog : Section
    {
        #region 属性 Properties

        private int postCount = 0;
        public int PostCount
        {
            get { return postCount; }
            set { postCount = value; }
        }

        private int commentCount = 0;
        public int CommentCount
        {
            get { return commentCount; }
            set { commentCount = value; }
        }

        private int points = 0;
        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        private int hitTimes = 0;
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        private int weekHitTimes = 0;
        public int WeekHitTimes
        {
            get { return weekHitTimes; }
            set { weekHitTimes = value; }
        }

        /// <summary>
        /// 是否统计文章的访问（在扩展属性中保存）
        /// Whether the articles' visits are counted; kept in the extended attributes.
        /// </summary>
        public bool EnableAggBugs
        {
            // Read from the extended attributes with true as the fallback, so a weblog that never
            // saved this setting counts visits; the setter stores the bool as text, e.g. "True".
            get { return GetBool("EnableAggBugs", true); }
            set { SetExtendedAttribute("EnableAggBugs", value.ToString()); }
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Weblog; }
        }

        #endregion

        #region 权限 Permissions

        /// <summary>
        /// 博客所有者：用户名与 ApplicationKey 相同的用户
        /// The owner: the user whose name is the ApplicationKey.
        /// </summary>
        protected virtual bool IsOwner(User user)
        {
            // Anonymous users are never owners, whatever their name; the match ignores case under
            // the current culture, so a user named "Bob" owns the weblog keyed "bob".
            return !user.IsAnonymous && user.UserName.Equals(this.ApplicationKey, StringComparison.CurrentCultureIgnoreCase);
        }

        public override PermissionBase DefaultRolePermission
        {
            // Returns a new object on each read, so the value ResolvePermission builds from it is
            // not shared with other callers.
            get { return new WeblogPermission(); }
        }

        public override AccessCheckDelegate AccessCheck
        {
            get { return new AccessCheckDelegate(WeblogPermission.AccessCheck); }
        }

        public override ValidatePermissionsDelegate ValidatePermissions
        {
            get { return new ValidatePermissionsDelegate(WeblogPermission.Validate); }
        }

        private WeblogPermission ownerPermission = null;
        /// <summary>
        /// 所有者可以浏览、发表、回复、上传附件、置顶、删除和管理
        /// The owner may view, post, reply, attach, make sticky, delete and administer.
        /// </summary>
        public override PermissionBase OwnerPermission
        {
            get
            {
                // Built once per Weblog instance and then returned to every call that resolves an
                // owner.
                if (ownerPermission == null)
                {
                    ownerPermission = new WeblogPermission();
                    ownerPermission.SetBit(Permission.View | Permission.Post | Permission.Reply | Permission.Attachment
                        | Permission.Sticky | Permission.Delete | Permission.Administer, AccessControlEntry.Allow);
                }
                return ownerPermission;
            }
        }

        private Dictionary<string, PermissionBase> permissionSet = null;
        public override Dictionary<string, PermissionBase> PermissionSet
        {
            get
            {
                // Loaded on first read from the stored permissions for this SectionID; a non-null
                // value assigned through the setter is used instead of loading.
                if (permissionSet == null)
                    permissionSet = WeblogPermissions.GetPermissions(SectionID);
                return permissionSet;
            }
            set { permissionSet = value; }
        }

        /// <summary>
        /// 所有者得到所有者权限，其他用户得到所属各角色权限的合并
        /// The owner gets the owner's permission; other users the merge of their roles'.
        /// </summary>
        public override PermissionBase ResolvePermission(User user)
        {
            if (IsOwner(user))
                return OwnerPermission;

            PermissionBase resolved = DefaultRolePermission;
            // Each role name is lower-cased before the lookup; a role with no entry under that
            // name adds nothing, and a user whose roles match none keeps the default permission.
            foreach (string roleName in Roles.GetUserRoleNames(user.UserID))
            {
                PermissionBase rolePermission;
                if (PermissionSet.TryGetValue(roleName.ToLower(), out rolePermission))
                    resolved.Merge(rolePermission);
            }
            return resolved;
        }

        #endregion
    }
}
