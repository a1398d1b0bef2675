/*
 * Loads each section's role permissions from the gallery data provider and keeps them in WebCache
 * for three minutes under a key built from the section ID.
 */
using System.Collections.Generic;
using TunyNet.Caching;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// 相册中各角色的权限（缓存3分钟）
    /// Each role's permission in a photo gallery, cached for three minutes.
    /// </summary>
    public class GalleryPermissions
    {
        /// <summary>
        /// Only static members are used, so no instances are made.
        /// </summary>
        private GalleryPermissions()
        {
        }

        public static Dictionary<string, PermissionBase> GetPermissions(int sectionID)
        {
            string key = string.Format("GalleryPermissions:{0}", sectionID);
            Dictionary<string, PermissionBase> permissions = WebCache.Get(key) as Dictionary<string, PermissionBase>;
            // A null result means the entry has expired or was never stored, and only then is the
            // provider called.
            if (permissions == null)
            {
                permissions = GalleryDataProvider.Instance().GetPermissions(sectionID);
                WebCache.Insert(key, permissions, WebCache.MinuteFactor * 3);
            }
            return permissions;
        }
    }
}
