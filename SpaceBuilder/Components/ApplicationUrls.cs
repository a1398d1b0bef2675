using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;
using TunyNet.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 各应用的链接地址的基类：地址模板按名称从站点根目录下的 SiteUrls.config 中读取
    /// Base of the applications' URL classes: each URL's pattern is read by name from
    /// SiteUrls.config in the site's root.
    /// </summary>
    public abstract class ApplicationUrls
    {
        private static readonly string CacheKey = "SiteUrls";

        protected ApplicationUrls()
        {
        }

        /// <summary>
        /// 按配置创建链接类的实例
        /// Creates a URL class from its provider entry.
        /// </summary>
        public static object CreateInstance(Provider provider)
        {
            return DataProviders.Invoke(provider);
        }

        /// <summary>
        /// 用参数填充名为 name 的地址模板，"~/" 换成站点的虚拟路径
        /// Fills the pattern named name with the parameters, "~/" standing for the site's path.
        /// </summary>
        protected string FormatUrl(string name, params object[] parameters)
        {
            string path;
            if (!GetUrls().TryGetValue(name, out path))
                throw new SBException(SBExceptionType.ConfigurationError, "SiteUrls.config has no url named " + name);

            if (parameters != null && parameters.Length > 0)
                path = string.Format(path, parameters);

            if (path.StartsWith("~/"))
                path = (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + path.Substring(1);
            return path;
        }

        private static Dictionary<string, string> GetUrls()
        {
            Dictionary<string, string> urls = WebCache.Get(CacheKey) as Dictionary<string, string>;
            if (urls == null)
            {
                string file = Path.Combine(GlobalConfig.ConfigFolder, "SiteUrls.config");
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                urls = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlNode node in doc.SelectNodes("SiteUrls/url"))
                    urls[node.Attributes["name"].Value] = node.Attributes["path"].Value;
                WebCache.Insert(CacheKey, urls, new CacheDependency(file));
            }
            return urls;
        }
    }
}
