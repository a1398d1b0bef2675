using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 权限的基类：一个角色在一个版块中的允许和拒绝掩码
    /// Base of the permission classes: a role's allow and deny masks in one section.
    /// </summary>
    [Serializable]
    public abstract class PermissionBase
    {
        #region 属性 Properties

        private int sectionID = 0;
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }

        private int roleID = 0;
        public int RoleID
        {
            get { return roleID; }
            set { roleID = value; }
        }

        private string roleName = string.Empty;
        public string RoleName
        {
            get { return roleName; }
            set { roleName = value; }
        }

        private Permission allowMask = Permission.Undefined;
        public Permission AllowMask
        {
            get { return allowMask; }
            set { allowMask = value; }
        }

        private Permission denyMask = Permission.Undefined;
        public Permission DenyMask
        {
            get { return denyMask; }
            set { denyMask = value; }
        }

        #endregion

        #region 权限位 Permission bits

        /// <summary>
        /// 权限项是否允许：必须允许且未被拒绝
        /// Whether every item of the permission is allowed and none is denied.
        /// </summary>
        public bool GetBit(Permission permission)
        {
            return (allowMask & permission) == permission && (denyMask & permission) == 0;
        }

        public void SetBit(Permission permission, AccessControlEntry ace)
        {
            switch (ace)
            {
                case AccessControlEntry.Allow:
                    allowMask |= permission;
                    denyMask &= ~permission;
                    break;
                case AccessControlEntry.Deny:
                    denyMask |= permission;
                    allowMask &= ~permission;
                    break;
                default:
                    allowMask &= ~permission;
                    denyMask &= ~permission;
                    break;
            }
        }

        /// <summary>
        /// 合并另一个角色的权限：允许的并集，拒绝优先
        /// Merges another role's permission: the union of what they allow, a denial winning.
        /// </summary>
        public void Merge(PermissionBase permission)
        {
            allowMask |= permission.AllowMask;
            denyMask |= permission.DenyMask;
        }

        #endregion

        #region 拒绝访问 Access refused

        /// <summary>
        /// 拒绝访问：匿名访问者转到登录页（登录后回到本页），其他用户得到 SBException（默认 AccessDenied）
        /// Refuses access: an anonymous visitor is sent to the sign-in, which brings him back to
        /// the page; anyone else gets an SBException, of type AccessDenied unless given.
        /// </summary>
        public static void RedirectOrExcpetion()
        {
            RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

        public static void RedirectOrExcpetion(SBExceptionType exceptionType)
        {
            RedirectOrExcpetion(exceptionType, null);
        }

        public static void RedirectOrExcpetion(SBExceptionType exceptionType, string message)
        {
            SBContext context = SBContext.Current;
            if (context.IsWebRequest && context.User.IsAnonymous)
                context.Context.Response.Redirect(ManagerUrls.Instance().ManageLogin() + "?ReturnUrl=" + System.Web.HttpUtility.UrlEncode(context.RawUrl));
            throw new SBException(exceptionType, message);
        }

        #endregion

        #region 构造 Construction

        protected PermissionBase()
        {
        }

        /// <summary>
        /// 某个角色的权限
        /// A role's permission, with its allow and deny masks.
        /// </summary>
        protected PermissionBase(int roleID, string roleName, Permission allow, Permission deny, bool impliedPermissions)
        {
            this.roleID = roleID;
            this.roleName = roleName;
            this.allowMask = allow;
            this.denyMask = deny;
        }

        #endregion
    }
}
