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

        #region 后台管理用到的成员 Members the console uses

        /// <summary>
        /// 会员、消息和用户空间管理员的角色名
        /// The roles of the member, message and user space administrators.
        /// </summary>
        public static readonly string MemberAdministrator = "MemberAdministrator";
        public static readonly string MessageAdministrator = "MessageAdministrator";
        public static readonly string UserDomainAdministrator = "UserDomainAdministrator";

        /// <summary>
        /// 系统内部的角色：所有人和注册用户，每个用户都隐含地属于它们
        /// The system's own roles, Everyone and RegisteredUsers, which every user is in implicitly.
        /// </summary>
        public static readonly string Everyone = "Everyone";
        public static readonly string RegisteredUsers = "RegisteredUsers";

        /// <summary>
        /// 可以分配给用户的角色（系统内部的角色除外）
        /// The roles that users can be put in: all but the system's own.
        /// </summary>
        public static List<Role> GetRolesCanConnectToUser()
        {
            return GetRoles().FindAll(r => !string.Equals(r.RoleName, Everyone, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(r.RoleName, RegisteredUsers, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 用户被分配的角色（系统内部的角色除外）；cacheable 时缓存一分钟
        /// The roles the user was put in, the system's own left out; with cacheable cached for a
        /// minute.
        /// </summary>
        public static List<Role> GetRoles(int userID, bool cacheable)
        {
            string cacheKey = "UserRoles:" + userID;
            List<Role> roles = cacheable ? WebCache.Get(cacheKey) as List<Role> : null;
            if (roles == null)
            {
                string[] names = GetUserRoleNames(userID);
                roles = GetRolesCanConnectToUser().FindAll(r => Array.Exists(names, n => string.Equals(n, r.RoleName, StringComparison.OrdinalIgnoreCase)));
                if (cacheable)
                    WebCache.Insert(cacheKey, roles, WebCache.MinuteFactor);
            }
            return roles;
        }

        /// <summary>
        /// 把用户移出所有角色
        /// Takes the user out of all roles.
        /// </summary>
        public static void RemoveUserFromAllRoles(int userID)
        {
            CommonDataProvider.Instance().RemoveUserFromAllRoles(userID);
            WebCache.Remove("UserRoles:" + userID);
            WebCache.Remove("User:" + userID);
        }

        /// <summary>
        /// 把用户加入这些角色（按角色名）
        /// Puts the user in these roles, by name.
        /// </summary>
        public static void AddUserToRoles(int userID, string[] roleNames)
        {
            foreach (string roleName in roleNames)
                CommonDataProvider.Instance().AddUserToRole(userID, roleName);
            WebCache.Remove("UserRoles:" + userID);
            WebCache.Remove("User:" + userID);
        }

        #endregion

        /// <summary>
        /// 内容（推荐）和网摘管理员的角色名
        /// The roles of the content (commendation) and bookmark administrators.
        /// </summary>
        public static readonly string ContentAdministrator = "ContentAdministrator";
        public static readonly string BookmarkAdministrator = "BookmarkAdministrator";
    }
}
