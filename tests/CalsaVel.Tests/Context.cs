using System;
using System.IO;
using Spring.Context;
using Spring.Context.Support;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The library's start, as a caller makes it: the object context built from the shipped
    /// configuration (objects.xml beside the assembly), on the PostgreSQL database that
    /// src/Config/setup-db.sh creates. One context serves every test.
    /// </summary>
    public class ContextFixture
    {
        public IApplicationContext Context { get; } = new XmlApplicationContext(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "objects.xml"));

        public T Get<T>(string _name)
        {
            return (T)Context.GetObject(_name);
        }
    }

    [CollectionDefinition("context")]
    public class ContextCollection : ICollectionFixture<ContextFixture> { }
}
