using System;
using System.Configuration;
using System.Web;

namespace TunyNet.Configuration
{
    /// <summary>
    /// 按配置创建提供者实例
    /// Creates provider instances from their configuration entries.
    /// </summary>
    public static class DataProviders
    {
        /// <summary>
        /// 创建数据提供者：构造函数参数为数据库所有者和连接字符串，
        /// 分别由 databaseOwnerStringName 和 connectionStringName 属性指向 Web.config 中的配置
        /// Creates a data provider through its (databaseOwner, connectionString) constructor; the
        /// attributes databaseOwnerStringName and connectionStringName name the Web.config entries.
        /// </summary>
        public static object CreateInstance(Provider dataProvider)
        {
            Type type = GetProviderType(dataProvider);

            string connectionString = null;
            string connectionStringName = dataProvider.Attributes["connectionStringName"];
            if (connectionStringName != null)
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionStringName];
                connectionString = settings != null ? settings.ConnectionString : ConfigurationManager.AppSettings[connectionStringName];
            }

            string databaseOwner = "dbo";
            string databaseOwnerStringName = dataProvider.Attributes["databaseOwnerStringName"];
            if (databaseOwnerStringName != null && ConfigurationManager.AppSettings[databaseOwnerStringName] != null)
                databaseOwner = ConfigurationManager.AppSettings[databaseOwnerStringName];

            return Activator.CreateInstance(type, new object[] { databaseOwner, connectionString });
        }

        /// <summary>
        /// 用无参构造函数（可以是非公开的）创建提供者
        /// Creates a provider through its parameterless constructor, public or not.
        /// </summary>
        public static object Invoke(Provider dataProvider)
        {
            return Activator.CreateInstance(GetProviderType(dataProvider), true);
        }

        private static Type GetProviderType(Provider dataProvider)
        {
            Type type = Type.GetType(dataProvider.Type);
            if (type == null)
                throw new ConfigurationErrorsException(string.Format("Provider {0}: type {1} not found", dataProvider.Name, dataProvider.Type));
            return type;
        }
    }
}
