using System;
using System.IO;
using System.Xml.Serialization;
using TunyNet.Caching;
using SpaceBuilder.Components;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点设置的读取，带缓存
    /// Reads the site settings from the database, with a cache.
    /// </summary>
    public static class SiteSettingsManager
    {
        private static readonly int DefaultSettingsID = 1;
        private static readonly string CacheKey = "SiteSettings-{0}";

        /// <summary>
        /// 获取站点设置（缓存的设置的副本：改动只在 Save 之后生效）；数据库中没有时使用默认值
        /// The site settings, a copy of the cached ones so that a change takes effect only when
        /// saved; the defaults when none are stored.
        /// </summary>
        public static SiteSettings GetSiteSettings()
        {
            string key = string.Format(CacheKey, DefaultSettingsID);
            SiteSettings settings = WebCache.Get(key) as SiteSettings;
            if (settings == null)
            {
                string xml = CommonDataProvider.Instance().GetSiteSettings(DefaultSettingsID);
                if (string.IsNullOrEmpty(xml))
                    settings = new SiteSettings();
                else
                    settings = (SiteSettings)new XmlSerializer(typeof(SiteSettings)).Deserialize(new StringReader(xml));
                settings.SettingsID = DefaultSettingsID;
                WebCache.Insert(key, settings, WebCache.MinuteFactor * 5);
            }
            return settings.Copy();
        }

        /// <summary>
        /// 保存站点设置
        /// Stores the site settings.
        /// </summary>
        public static void Save(SiteSettings settings)
        {
            StringWriter xml = new StringWriter();
            new XmlSerializer(typeof(SiteSettings)).Serialize(xml, settings);
            CommonDataProvider.Instance().SaveSiteSettings(settings.SettingsID, xml.ToString());
            WebCache.Remove(string.Format(CacheKey, settings.SettingsID));
        }
    }
}
