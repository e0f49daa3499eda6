using System;
using System.Text.RegularExpressions;
using System.IO;
using Xunit;

namespace CalsaVel.Tests
{
    [Collection("context")]
    public class ZzScratchChanges
    {
        private readonly ContextFixture fixture;
        public ZzScratchChanges(ContextFixture _fixture) { fixture = _fixture; }

        [Fact]
        public void AllObjectsOfChangesXmlAreMade()
        {
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "changes.xml"));
            string errors = "";
            foreach (Match m in Regex.Matches(xml, "<object id=\"([^\"]+)\""))
            {
                try { Assert.NotNull(fixture.Context.GetObject(m.Groups[1].Value)); }
                catch (Exception e) { errors += m.Groups[1].Value + ": " + e.GetBaseException().Message + "\n"; }
            }
            Assert.Equal("", errors);
            foreach (Match m in Regex.Matches(xml, "<object id=\"([^\"]+)\""))
            {
                object o = fixture.Context.GetObject(m.Groups[1].Value);
                for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && f.GetValue(o) == null) errors += m.Groups[1].Value + "." + f.Name + " null\n";
            }
            Assert.Equal("", errors);
        }
    }
}
