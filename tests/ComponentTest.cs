using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using SpaceBuilder.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// Base of the tests that call the site's components directly, with the real providers and
    /// the started stand-in behind them. Under Mono the runner does not load the test assembly's
    /// configuration file (a copy of Web.config), so it is pointed at before first use.
    /// </summary>
    public abstract class ComponentTest
    {
        static ComponentTest()
        {
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll.config");
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configFile);
            // Mono reads the file named in the domain's own setup, which SetData does not change, and
            // keeps the configuration that the runner has loaded already; System.Web, once started,
            // puts its own configuration in place. Point the setup at the file, let the
            // configuration be loaded again, and keep it after System.Web has started.
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object system = configSystem?.GetValue(null);
            FieldInfo loaded = system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance);
            if (setup != null && loaded != null)
            {
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ConfigurationFile = configFile;
                loaded.SetValue(system, null);
                HttpRuntime.Cache.Get(string.Empty);
                configSystem.SetValue(null, system);
            }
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
