using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;

namespace TunyNet.Configuration
{
    /// <summary>
    /// 全局配置：读取站点根目录下的 TunyNet.config
    /// The global configuration, read from TunyNet.config in the site's root and cached until the
    /// file changes.
    /// </summary>
    public class GlobalConfig
    {
        #region 静态方法

        public static readonly string CacheKey = "TunyNet-GlobalConfig";

        /// <summary>
        /// 配置文件所在的目录：站点根目录，不在站点中运行时（任务、测试）为程序目录
        /// The folder of the configuration files: the site's root, or the program's folder when
        /// the code runs outside the site (tasks, tests).
        /// </summary>
        public static string ConfigFolder
        {
            get { return HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// 配置文件的物理路径
        /// The configuration file's physical path.
        /// </summary>
        public static string ConfigFilePath
        {
            get { return Path.Combine(ConfigFolder, "TunyNet.config"); }
        }

        public static GlobalConfig GetConfig()
        {
            GlobalConfig config = WebCache.Get(CacheKey) as GlobalConfig;
            if (config == null)
            {
                string path = ConfigFilePath;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                config = new GlobalConfig(doc);
                WebCache.Insert(CacheKey, config, new CacheDependency(path));
            }
            return config;
        }

        #endregion

        private XmlDocument document;
        private Hashtable providers = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public GlobalConfig(XmlDocument doc)
        {
            this.document = doc;
            XmlNode providersNode = doc.SelectSingleNode("TunyNet/Core/providers");
            if (providersNode != null)
            {
                foreach (XmlNode node in providersNode.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element && node.Name == "add")
                    {
                        Provider provider = new Provider(node.Attributes);
                        providers[provider.Name] = provider;
                    }
                }
            }
        }

        /// <summary>
        /// 按名称索引的提供者
        /// The providers by name.
        /// </summary>
        public Hashtable Providers
        {
            get { return providers; }
        }

        /// <summary>
        /// 按 XPath 获取配置节点，例如 "TunyNet/SpaceBuilder/BookmarkModules"
        /// A configuration node by its XPath, such as "TunyNet/SpaceBuilder/BookmarkModules".
        /// </summary>
        public XmlNode GetConfigSection(string nodePath)
        {
            return document.SelectSingleNode(nodePath);
        }

        /// <summary>
        /// 表情图片所在的目录：TunyNet/Core 的 emoticonPath 属性，默认为 "~/Utility/Emoticons/"
        /// The folder of the emoticons' pictures: the emoticonPath attribute of TunyNet/Core,
        /// "~/Utility/Emoticons/" by default.
        /// </summary>
        public string EmoticonPath
        {
            get
            {
                XmlNode core = GetConfigSection("TunyNet/Core");
                XmlAttribute attr = core == null ? null : core.Attributes["emoticonPath"];
                return attr == null ? "~/Utility/Emoticons/" : attr.Value;
            }
        }
    }
}
