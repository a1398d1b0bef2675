using System;
using System.Xml;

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
        internal static GlobalEventManager Instance()
        {
            return ModuleConfiguration.GetManager<GlobalEventManager, IGlobalModule>("TunyNet/SpaceBuilder/GlobalModules", (module, manager, node) => module.Init(manager, node));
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
