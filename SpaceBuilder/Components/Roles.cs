using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户角色
    /// Users' roles.
    /// </summary>
    public static class Roles
    {
        /// <summary>
        /// 系统管理员角色名
        /// The system administrators' role.
        /// </summary>
        public static readonly string SystemAdministrator = "SystemAdministrator";

        /// <summary>
        /// 博客管理员角色名
        /// The weblog administrators' role.
        /// </summary>
        public static readonly string BlogAdministrator = "BlogAdministrator";

        /// <summary>
        /// 论坛、圈子、活动和新闻管理员的角色名
        /// The roles of the forum, club, event and news administrators.
        /// </summary>
        public static readonly string ForumAdministrator = "ForumAdministrator";
        public static readonly string ClubAdministrator = "ClubAdministrator";
        public static readonly string EventAdministrator = "EventAdministrator";
        public static readonly string NewsAdministrator = "NewsAdministrator";

        /// <summary>
        /// 获取用户所属角色的名称
        /// The names of the roles that the user is in.
        /// </summary>
        public static string[] GetUserRoleNames(int userID)
        {
            return CommonDataProvider.Instance().GetUserRoleNames(userID);
        }

        /// <summary>
        /// 文件库管理员角色名
        /// The file galleries' administrators' role.
        /// </summary>
        public static readonly string FileAdministrator = "FileAdministrator";

        /// <summary>
        /// 相册管理员角色名
        /// The photo galleries' administrators' role.
        /// </summary>
        public static readonly string GalleryAdministrator = "GalleryAdministrator";

        /// <summary>
        /// 全部角色（缓存5分钟）
        /// All the roles, cached for five minutes.
        /// </summary>
        public static List<Role> GetRoles()
        {
            List<Role> roles = WebCache.Get("Roles") as List<Role>;
            if (roles == null)
            {
                roles = CommonDataProvider.Instance().GetRoles();
                WebCache.Insert("Roles", roles, WebCache.MinuteFactor * 5);
            }
            return roles;
        }

        /// <summary>
        /// 按ID获取角色，没有时返回null
        /// The role with this ID, or null.
        /// </summary>
        public static Role GetRole(int roleID)
        {
            return GetRoles().Find(r => r.RoleID == roleID);
        }
    }
}
