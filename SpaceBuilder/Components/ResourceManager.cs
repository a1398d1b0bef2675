using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;
using TunyNet.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 界面文字：按名称从站点根目录下的 Languages/zh-CN/Resources.xml 中读取
    /// The interface's texts, read by name from Languages/zh-CN/Resources.xml in the site's root.
    /// </summary>
    public static class ResourceManager
    {
        private static readonly string CacheKey = "Resources";

        /// <summary>
        /// 名为 name 的文字，没有时返回名称本身
        /// The text named name, or the name itself when there is none.
        /// </summary>
        public static string GetString(string name)
        {
            string text;
            return GetResources().TryGetValue(name, out text) ? text : name;
        }

        private static Dictionary<string, string> GetResources()
        {
            Dictionary<string, string> resources = WebCache.Get(CacheKey) as Dictionary<string, string>;
            if (resources == null)
            {
                string file = Path.Combine(GlobalConfig.ConfigFolder, "Languages", "zh-CN", "Resources.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                resources = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlNode node in doc.SelectNodes("root/resource"))
                    resources[node.Attributes["name"].Value] = node.InnerText;
                WebCache.Insert(CacheKey, resources, new CacheDependency(file));
            }
            return resources;
        }
    }
}
