/*
 * Keeps one cached ClubDomainThemeManager that runs BaseThemeManager's theme handling against the
 * club domain configuration. Instance looks the manager up in the web cache under CacheKey. On a
 * miss it creates one and caches it with a dependency on the SBConfiguration cache key, so
 * dropping that entry also drops this one and the next call rebuilds it.
 */
namespace SpaceBuilder.Clubs.Controls
{
	using System;
	using System.Collections.Specialized;
	using System.Web;

	using SpaceBuilder.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Clubs.Configuration;
    using System.Web.Caching;
    using TunyNet.Caching;
    using SpaceBuilder.Controls;

    public class ClubDomainThemeManager : BaseThemeManager
    {
        public static string CacheKey = "ClubDomainThemeManager";
		#region Object Model

		// Collections
		NameValueCollection SkinList = new NameValueCollection();
        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        ClubDomainThemeManager()
        {
        }

		// Single instance function
		public static ClubDomainThemeManager Instance()
		{
            ClubDomainThemeManager cache = WebCache.Get(CacheKey) as ClubDomainThemeManager;
			if (cache == null)
			{
                cache = new ClubDomainThemeManager();
                CacheDependency cacheDependency = new CacheDependency(null, new String[] { SBConfiguration.CacheKey });
                WebCache.Insert(CacheKey, cache, cacheDependency);
			}

            return cache;
		}

        protected override ThemedApplicationKeyApplicationConfiguration Config
	    {
	        get { return ClubDomainConfiguration.Instance(); }
	    }

		#endregion
    }
}
