/*
 * Builds event managers from the configuration file. GetManager makes one manager per manager
 * type. Load turns the section's add, remove and clear entries into a final list, creates each
 * listed type and lets the caller's init attach it to the manager. The manager is then cached
 * until the configuration file changes.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;
using System.Xml;
using TunyNet.Caching;
using TunyNet.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 读取配置文件中的模块列表（add、remove、clear 按文档顺序），创建并初始化模块
    /// Reads a list of modules from the configuration file (add, remove and clear, in document
    /// order), then creates and initializes each module that is left.
    /// </summary>
    internal static class ModuleConfiguration
    {
        /// <summary>
        /// One lock is shared by every manager type, so the first builds of different managers also
        /// wait on each other.
        /// </summary>
        private static readonly object sync = new object();

        /// <summary>
        /// 事件管理器：第一次使用时创建并加载配置节中的模块，缓存到配置文件改变为止
        /// An event manager: made and given the modules of its configuration section on first
        /// use, and kept until the configuration file changes.
        /// </summary>
        public static TManager GetManager<TManager, TModule>(string sectionPath, Action<TModule, TManager, XmlNode> init)
            where TManager : class, new() where TModule : class
        {
            string cacheKey = typeof(TManager).FullName;
            TManager manager = WebCache.Get(cacheKey) as TManager;
            if (manager == null)
            {
                lock (sync)
                {
                    // Checked again inside the lock, because another thread may have built and
                    // cached the manager while this one waited.
                    manager = WebCache.Get(cacheKey) as TManager;
                    if (manager == null)
                    {
                        TManager created = new TManager();
                        Load<TModule>(sectionPath, (module, node) => init(module, created, node));
                        // Cached only after every module is initialized, so the lock-free read
                        // above never sees a half-loaded manager. A change to the config file
                        // evicts the entry, and the next call rebuilds it.
                        WebCache.Insert(cacheKey, created, new CacheDependency(GlobalConfig.ConfigFilePath));
                        manager = created;
                    }
                }
            }
            return manager;
        }

        public static void Load<T>(string sectionPath, Action<T, XmlNode> init) where T : class
        {
            XmlNode section = GlobalConfig.GetConfig().GetConfigSection(sectionPath);
            if (section == null)
                return;

            List<XmlNode> modules = new List<XmlNode>();
            foreach (XmlNode node in section.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                if (node.Name == "clear")
                    modules.Clear();
                else if (node.Name == "remove" || node.Name == "add")
                {
                    string name = node.Attributes["name"].Value;
                    // A repeated name replaces the earlier entry and moves it to the end: add A,
                    // add B, add A gives B then A; a later remove A leaves B alone.
                    modules.RemoveAll(m => m.Attributes["name"].Value == name);
                    if (node.Name == "add")
                        modules.Add(node);
                }
            }

            foreach (XmlNode node in modules)
            {
                string typeName = node.Attributes["type"].Value;
                // Type.GetType finds types outside the calling assembly and mscorlib only by an
                // assembly-qualified name.
                Type type = Type.GetType(typeName);
                if (type == null)
                    throw new SBException(SBExceptionType.ConfigurationError, typeName + " does not exist");
                T module = Activator.CreateInstance(type) as T;
                if (module == null)
                    throw new SBException(SBExceptionType.ConfigurationError, typeName + " does not implement " + typeof(T).Name);
                init(module, node);
            }
        }
    }
}
