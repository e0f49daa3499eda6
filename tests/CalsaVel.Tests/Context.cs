using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using CalsaVel.Support;
using Spring.Context;
using Spring.Context.Support;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The library's start, as a caller makes it: the object context built from the shipped
    /// configuration (objects.xml beside the assembly), on the PostgreSQL database that
    /// src/Config/setup-db.sh creates, with the mail server on this machine running. One context
    /// serves every test.
    /// </summary>
    public class ContextFixture
    {
        /// <summary>
        /// Under Mono, the first use of System.Web outside ASP.NET (HttpUtility, a SOAP proxy) puts
        /// System.Web's configuration system in place of the application's, and
        /// ConfigurationManager.AppSettings comes back empty from then on. So System.Web is started
        /// here first and the application's configuration system put back, as a caller under Mono does.
        /// </summary>
        public ContextFixture()
        {
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object own = configSystem.GetValue(null);
            _ = System.Web.HttpRuntime.AppDomainAppId;
            configSystem.SetValue(null, own);
            MailServer.Start();
            // The caller names its application's folder, where TimeZoneSource.xml lies.
            Get<IGlobalSettings>("globalSettings").physicalApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
        }

        public IApplicationContext Context { get; } = new XmlApplicationContext(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "objects.xml"));

        public T Get<T>(string _name)
        {
            return (T)Context.GetObject(_name);
        }
    }

    [CollectionDefinition("context")]
    public class ContextCollection : ICollectionFixture<ContextFixture> { }
}
