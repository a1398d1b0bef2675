using System;
using System.IO;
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
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll.config"));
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
