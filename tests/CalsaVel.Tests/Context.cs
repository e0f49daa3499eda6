using System;
using System.IO;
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
        /// Under Mono, the first HttpUtility call outside ASP.NET reads System.Web's configuration,
        /// which leaves ConfigurationManager.AppSettings empty from then on; choosing the default
        /// encoder beforehand, as a caller does, keeps the application settings readable.
        /// </summary>
        public ContextFixture()
        {
            System.Web.Util.HttpEncoder.Current = System.Web.Util.HttpEncoder.Default;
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
