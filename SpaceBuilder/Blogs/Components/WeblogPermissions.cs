/*
 * Returns a section's permission table, keyed by string, from the web cache or else from the blog
 * data provider. With useCache false the cache is neither read nor written, so the provider is
 * always asked. The static members are reached through the class alone, since its constructor is
 * private.
 */
using System.Collections.Generic;

using TunyNet.Caching;
using SpaceBuilder.Blogs.Providers;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Blogs.Components {
	public class WeblogPermissions {
		private WeblogPermissions() {
		}

		/// <summary>
		/// Per-section permission table, cached three minutes under the section ID. The cache is
		/// not cleared here when permissions change.
		/// </summary>
		public static Dictionary<string, PermissionBase> GetPermissions(int sectionID) {
			return GetPermissions(sectionID, true);
		}

		public static Dictionary<string, PermissionBase> GetPermissions(int sectionID, bool useCache) {
			string cacheKey = string.Format("BlogPermissions:{0}", sectionID);
			Dictionary<string, PermissionBase> permissionConfig = null;

			if (useCache) {
				// The as cast turns a missing entry, or an entry of another type, into null, which
				// sends the lookup to the provider.
				permissionConfig = WebCache.Get(cacheKey) as Dictionary<string, PermissionBase>;
			}

			if (permissionConfig == null) {
				BlogDataProvider sqlProvider = BlogDataProvider.Instance();
				permissionConfig = sqlProvider.GetPermissions(sectionID);
				if (useCache) {
					WebCache.Insert(cacheKey, permissionConfig, WebCache.MinuteFactor * 3);
				}
			}
			return permissionConfig;
		}
	}
}
