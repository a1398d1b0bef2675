/*
 * Fetches the role-to-permission map for a file section from the data provider and caches it in
 * WebCache for three times WebCache.MinuteFactor, under a key built from the section ID.
 */
using System.Collections.Generic;

using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Files.Providers;
using TunyNet.Caching;

namespace SpaceBuilder.Files.Components
{
    public class FileSectionPermissions
    {
        private FileSectionPermissions()
        {
        }

        public static Dictionary<string, PermissionBase> GetPermissions(int sectionID)
        {
            return GetPermissions(sectionID, true);
        }

        /// <summary>
        /// When useCache is false the cache is neither read nor written, so a fresh load does not
        /// refresh the cached copy; the single-argument overload always uses the cache.
        /// </summary>
        public static Dictionary<string, PermissionBase> GetPermissions(int sectionID, bool useCache)
        {
            string key = string.Format("FileSectionPermissions:{0}", sectionID);
            Dictionary<string, PermissionBase> permissions = null;

            if (useCache)
                permissions = WebCache.Get(key) as Dictionary<string, PermissionBase>;

            if (permissions == null)
            {
                FileDataProvider dp = FileDataProvider.Instance();
                permissions = dp.GetPermissions(sectionID);

                if (useCache)
                    WebCache.Insert(key, permissions, WebCache.MinuteFactor * 3);
            }

            return permissions;
        }
    }
}
