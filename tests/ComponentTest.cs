using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using SpaceBuilder.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// Base of the tests that call the site's components directly, with the real providers and
    /// the started stand-in behind them. Under Mono the runner does not give the code the site's
    /// configuration (Site.config, a copy of Web.config), so it is pointed at and read anew.
    /// </summary>
    public abstract class ComponentTest
    {
        static ComponentTest()
        {
            // the web runtime, once started, puts its own configuration system in place; then the
            // domain's configuration file is set to the copy of Web.config and read anew
            System.Web.HttpRuntime.Cache.Get(string.Empty);
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Site.config");
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configFile);
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ConfigurationFile = configFile;
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            configSystem.SetValue(null, Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
        }

        /// <summary>Acts as the signed-in user of this thread's context.</summary>
        protected static User SignIn(string userName)
        {
            User user = Users.FindUserByUsername(userName);
            SBContext.Current.User = user;
            return user;
        }
    }
}
