/*
 * Loads the role-to-permission map of one forum section from the forum data provider, optionally
 * through the web cache. The one-argument overload always uses the cache; with useCache false the
 * provider is asked and the cache is neither read nor written.
 */
using System.Collections.Generic;
using TunyNet;
using TunyNet.Common;
using TunyNet.Caching;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Forums.Providers;

namespace SpaceBuilder.Forums.Components
{
    public class ForumPermissions
    {
        public static Dictionary<string, PermissionBase> GetPermissions(int sectionID)
        {
            return GetPermissions(sectionID, true);
        }

        public static Dictionary<string, PermissionBase> GetPermissions(int sectionID, bool useCache)
        {
            // Keyed by section ID alone, e.g. "GetPermission:12"; entries are stored for five
            // minutes.
            string cacheKey = string.Format("GetPermission:{0}", sectionID);

            Dictionary<string, PermissionBase> permissions = null;
            if (useCache)
                permissions = WebCache.Get(cacheKey) as Dictionary<string, PermissionBase>;
            if (permissions == null)
            {
                ForumDataProvider provider = ForumDataProvider.Instance();

                permissions = provider.GetPermissions(sectionID);

                if (useCache)
                    WebCache.Insert(cacheKey, permissions, WebCache.MinuteFactor * 5);
            }

            return permissions;
        }
    }
}
