using System;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;
using TunyNet.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户变化事件的处理方法
    /// Handles a change of a user.
    /// </summary>
    public delegate void SBUserEventHandler(User user, GlobalEventArgs e);

    /// <summary>
    /// 全局模块：在 TunyNet.config 的 TunyNet/SpaceBuilder/GlobalModules 中注册
    /// A site-wide module, registered in TunyNet/SpaceBuilder/GlobalModules of TunyNet.config.
    /// </summary>
    public interface IGlobalModule
    {
        void Init(GlobalEventManager pa, XmlNode node);
    }

    /// <summary>
    /// 全局事件管理器：加载全局模块，模块在这里订阅事件
    /// The site-wide event manager: it loads the global modules, which subscribe to its events.
    /// </summary>
    public class GlobalEventManager
    {
        private static readonly string CacheKey = "GlobalEventManager";
        private static readonly object sync = new object();

        internal static GlobalEventManager Instance()
        {
            GlobalEventManager manager = WebCache.Get(CacheKey) as GlobalEventManager;
            if (manager == null)
            {
                lock (sync)
                {
                    manager = WebCache.Get(CacheKey) as GlobalEventManager;
                    if (manager == null)
                    {
                        manager = new GlobalEventManager();
                        ModuleConfiguration.Load<IGlobalModule>("TunyNet/SpaceBuilder/GlobalModules", (module, node) => module.Init(manager, node));
                        WebCache.Insert(CacheKey, manager, new CacheDependency(GlobalConfig.ConfigFilePath));
                    }
                }
            }
            return manager;
        }

        /// <summary>
        /// 用户创建、更新或删除之后
        /// After a user is created, updated or deleted.
        /// </summary>
        public event SBUserEventHandler AfterUserChange;

        internal void ExecuteAfterUserChange(User user, ObjectState state)
        {
            if (AfterUserChange != null)
                AfterUserChange(user, new GlobalEventArgs(state, ApplicationType.Unknown));
        }
    }
}
