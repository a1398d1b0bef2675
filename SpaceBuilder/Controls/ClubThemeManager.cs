/*
 * Club theme manager kept as a single instance in WebCache. It takes its settings from
 * ClubDomainConfiguration and caches the list of theme appearances on itself. Its static SkinPath
 * builds the current club's theme folder from the configured theme location.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;

using TunyNet.Caching;
using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

using SpaceBuilder.Clubs.Configuration;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 圈子主题管理器
    /// </summary>
    public class ClubThemeManager : BaseThemeManager
    {
        /// <summary>
        /// 缓存键
        /// </summary>
        public static string CacheKey = "ClubThemeManager";

        private SortedList<string, ThemeAppearance> themeAppearances = null;

        private ClubThemeManager()
        {
        }

        /// <summary>
        /// 获取圈子主题管理器实例
        /// </summary>
        public static ClubThemeManager Instance()
        {
            // One instance is shared through the cache. Its dependency on the SBConfiguration
            // cache key drops it when that entry goes, and the next call builds a new one with no
            // appearances loaded.
            ClubThemeManager manager = WebCache.Get(CacheKey) as ClubThemeManager;
            if (manager == null)
            {
                manager = new ClubThemeManager();
                CacheDependency dependency = new CacheDependency(null, new string[] { SBConfiguration.CacheKey });
                WebCache.Insert(CacheKey, manager, dependency);
            }
            return manager;
        }

        protected override ThemedApplicationKeyApplicationConfiguration Config
        {
            // The base theme logic reads its settings from the club domain configuration.
            get { return ClubDomainConfiguration.Instance(); }
        }

        /// <summary>
        /// 获取当前圈子主题的路径
        /// </summary>
        public static string SkinPath()
        {
            SBContext context = SBContext.Current;
            // Outside a web request there is no club domain, so an empty string is returned.
            if (context.IsWebRequest)
            {
                SpaceBuilder.Clubs.Components.Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(context.ClubDomainName);
                string path = ClubDomainConfiguration.Instance().ThemeLocation + club.Theme;
                // Example: a ThemeLocation of "~/Themes/Clubs/" and a club theme "Default" give
                // "~/Themes/Clubs/Default", and then "~" is replaced by WebUtils.ApplicationPath.
                return path.Replace("~", WebUtils.ApplicationPath);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 所有主题外观
        /// </summary>
        public SortedList<string, ThemeAppearance> ThemeAppearances
        {
            get
            {
                // Loaded once per manager instance and kept until the cached manager is dropped.
                if (themeAppearances == null)
                    themeAppearances = GetAllAppearances();
                return themeAppearances;
            }
        }
    }
}
