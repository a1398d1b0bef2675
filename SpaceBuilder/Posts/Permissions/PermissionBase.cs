using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 权限的基类
    /// Base of the permission classes.
    /// </summary>
    public abstract class PermissionBase
    {
        #region 拒绝访问 Access refused

        /// <summary>
        /// 拒绝访问：抛出 AccessDenied 类型的 SBException
        /// Refuses access with an SBException of type AccessDenied.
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
            throw new SBException(exceptionType, message);
        }

        #endregion
    }
}
