using System;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;
using TunyNet.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 应用设置的基类：从 TunyNet.config 中的配置节读取，缓存到配置文件改变为止
    /// Base of the applications' settings: read from their section of TunyNet.config and cached
    /// until the file changes.
    /// </summary>
    [Serializable]
    public abstract class ApplicationConfiguration
    {
        /// <summary>
        /// 获取某个应用设置类的实例
        /// The settings of the given class; useCache false reads them anew.
        /// </summary>
        public static ApplicationConfiguration Instance(Type type, bool useCache)
        {
            string cacheKey = "ApplicationConfiguration:" + type.FullName;
            ApplicationConfiguration config = useCache ? WebCache.Get(cacheKey) as ApplicationConfiguration : null;
            if (config == null)
            {
                config = Activator.CreateInstance(type, true) as ApplicationConfiguration;
                config.Initialize(GlobalConfig.GetConfig().GetConfigSection(config.ConfigSection));
                WebCache.Insert(cacheKey, config, new CacheDependency(GlobalConfig.ConfigFilePath));
            }
            return config;
        }

        /// <summary>
        /// 配置节的路径
        /// The path of the settings' section in TunyNet.config.
        /// </summary>
        protected abstract string ConfigSection { get; }

        /// <summary>
        /// 从配置节读取设置，配置节不存在时 node 为 null
        /// Reads the settings from their section; node is null when there is none.
        /// </summary>
        protected virtual void Initialize(XmlNode node)
        {
        }

        public abstract ApplicationType ApplicationType { get; }
    }

    /// <summary>
    /// 以 ApplicationKey 标识版块的应用的设置
    /// Settings of an application whose sections are known by their ApplicationKey.
    /// </summary>
    [Serializable]
    public abstract class ApplicationKeyApplicationConfiguration : ApplicationConfiguration
    {
    }

}
