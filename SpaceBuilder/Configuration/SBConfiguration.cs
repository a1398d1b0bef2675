using TunyNet.Configuration;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点的配置：全局配置文件 TunyNet.config 中 SpaceBuilder 的部分
    /// SpaceBuilder's part of the global configuration file, TunyNet.config.
    /// </summary>
    public class SBConfiguration
    {
        /// <summary>
        /// 配置在缓存中的键：配置文件改变时该项被移除，依赖它的缓存项（如事件管理器）随之重建
        /// The configuration's cache key: the entry goes when the file changes, and the cached
        /// objects that depend on it (the event managers) are built again.
        /// </summary>
        public static readonly string CacheKey = GlobalConfig.CacheKey;
    }
}
