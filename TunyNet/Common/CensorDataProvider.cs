/*
 * Abstract access to the stored censored words. The static constructor builds one concrete
 * instance, named by the CensorDataProvider entry in the configuration's providers, through its
 * (databaseOwner, connectionString) constructor, and Instance hands that same instance to every
 * caller.
 */
using System;
using System.Collections.Generic;
using TunyNet.Configuration;

namespace TunyNet.Common
{
    /// <summary>
    /// 敏感词的数据提供者
    /// Abstract data access for the censored words.
    /// </summary>
    public abstract class CensorDataProvider
    {
        public static readonly string CensorDataProviderName = "CensorDataProvider";

        private static CensorDataProvider _defaultInstance = null;

        static CensorDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider censorDataProvider = (Provider)config.Providers[CensorDataProviderName];
            // The as cast gives null when the configured type does not derive from this class, and
            // Instance then returns null.
            _defaultInstance = DataProviders.CreateInstance(censorDataProvider) as CensorDataProvider;
        }

        public static CensorDataProvider Instance()
        {
            return _defaultInstance;
        }

        public abstract List<Censor> GetCensors();

        /// <summary>
        /// 创建（DataProviderAction.Create）、更新或删除敏感词
        /// Creates, updates or deletes a censored word.
        /// </summary>
        public abstract void CreateUpdateDeleteCensor(Censor censor, DataProviderAction action);
    }
}
