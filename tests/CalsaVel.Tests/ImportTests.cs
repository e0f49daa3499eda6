/*
 * Tests ImportUtils through the shared context fixture, using the import directory, definitions
 * file, log file and archive directory named in the app settings. The constructor creates the
 * import directory and archives whatever is in it, so each test sees only the files it writes
 * there. DefineUrgency saves a default support-case group holding one template and writes a
 * definitions file that maps the name "urgency" to that template's id.
 * InitializeCustomAttributeTemplatesFromXml then fills a Hashtable that UpdateCustomAttributeValue
 * reads, with keys of the form "<owner class>_<name>". Mail checks only work after
 * MailServer.Start has been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J29: the import helper finds and archives the import file, maps its custom attributes through
    /// the definitions of the XML file, mails the import log and finds the interface user.
    /// </summary>
    [Collection("context")]
    public class ImportTests
    {
        private readonly ContextFixture fixture;
        private readonly ImportUtils utils;
        /// <summary>
        /// Read once per test instance; the constructor makes sure this directory exists.
        /// </summary>
        private readonly string importDir = ConfigurationManager.AppSettings["importDir"];

        public ImportTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            utils = _fixture.Get<ImportUtils>("importUtils");
            // The directory is created before archiving so archiving has a directory to read.
            // Archiving then clears files left by earlier tests, which GetCurrentImportFile could
            // otherwise pick up instead of this test's file.
            Directory.CreateDirectory(importDir);
            utils.ArchiveAllFiles(importDir);
        }

        /// <summary>
        /// A template of the tenant's default group for cases, and the definitions file naming it "urgency".
        /// </summary>
        private CustomAttributeTemplate DefineUrgency()
        {
            // The group is the tenant's default for support cases, and the template below is
            // assigned to it.
            CustomAttributeGroup group = new CustomAttributeGroup { boCustomAttributeGroupId = UserArea.Unique("group"), ownerClass = OwnerClass.SupportCase, isDefault = true };
            fixture.Get<ICustomAttributeGroupManager>("customAttributeGroupManager").SaveCustomAttributeGroup(group);
            CustomAttributeTemplate urgency = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("urgency"), ownerClass = OwnerClass.SupportCase, uiElement = "TextBox", defaultValue = "normal" };
            fixture.Get<ICustomAttributeTemplateManager>("customAttributeTemplateManager").SaveCustomAttributeTemplate(urgency);
            fixture.Get<ICustomAttributeGroupAndCustomAttributeTemplateRelationManager>("customAttributeGroupAndCustomAttributeTemplateRelationManager")
                   .AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(group, urgency, false, 1);
            // The definitions file is rewritten with the new template id, so each call replaces
            // any mapping an earlier test left behind.
            WriteDefinitions(urgency.boCustomAttributeTemplateId);
            return urgency;
        }

        private static void WriteDefinitions(string _urgencyTemplateId)
        {
            string path = ConfigurationManager.AppSettings["customAttributeConfigFilePath"];
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Only one "urgency" entry exists under "supportcase". An id that matches no saved
            // template makes InitializeCustomAttributeTemplatesFromXml throw, as the last test
            // shows.
            File.WriteAllText(path, "<CustomAttributeConfig><supportcase><CustomAttribute name=\"urgency\">" + _urgencyTemplateId + "</CustomAttribute></supportcase></CustomAttributeConfig>");
        }

        [Fact]
        public void AnImportFileIsMappedThroughTheDefinitionsArchivedAndItsLogMailed()
        {
            // Started before anything is sent, so the log mail from SendLogEmail is captured.
            MailServer.Start();
            CiTenant tenant = new CiTenant(fixture);
            CustomAttributeTemplate urgency = DefineUrgency();
            // The unique name lets the archive lookup below find exactly this file, even across
            // earlier runs.
            string name = UserArea.Unique("import-") + ".xml";
            File.WriteAllText(Path.Combine(importDir, name), "<case><CustomAttributes><CustomAttribute name=\"urgency\">high</CustomAttribute></CustomAttributes></case>");

            // The constructor emptied the directory, so this test's file is the only candidate.
            FileInfo file = utils.GetCurrentImportFile();
            XmlDocument data = new XmlDocument();
            data.Load(file.FullName);
            Hashtable definitions = new Hashtable();
            utils.InitializeCustomAttributeTemplatesFromXml(OwnerClass.SupportCase, tenant.Mandator, definitions);
            ICustomAttributeManager attributes = fixture.Get<ICustomAttributeManager>("customAttributeManager");
            // Yields a header and its attribute list for support cases. The header is saved before
            // the values are attached to it.
            KeyValuePair<CustomAttributeHeader, List<CustomAttribute>> values = attributes.LoadAndAdaptCustomAttributes(null, null, OwnerClass.SupportCase);
            foreach (DictionaryEntry entry in utils.ParseCustomAttributes(data.SelectSingleNode("//CustomAttributes")))
                utils.UpdateCustomAttributeValue(definitions, OwnerClass.SupportCase + "_" + entry.Key, (string)entry.Value, values.Value);
            fixture.Get<ICustomAttributeHeaderDAO>("customAttributeHeaderDAO").SaveCustomAttributeHeader(values.Key);
            attributes.SetCustomAttributes(values.Key, values.Value, 0, OwnerClass.SupportCase);
            // Archiving moves the file, so the directory no longer holds it, as the asserts below
            // check.
            utils.ArchiveFile(file);
            // The unique token marks this run's log text, and MailServer.Received uses it to pick
            // out this test's mail.
            string token = UserArea.Unique("imported ");
            File.WriteAllText(ConfigurationManager.AppSettings["logFilePath"], token + " from " + name);
            utils.SendLogEmail();

            Assert.Equal(name, file.Name);
            CustomAttribute stored = attributes.GetCustomAttributesByCustomAttributeHeader(values.Key).Cast<CustomAttribute>().Single();
            Assert.Equal(urgency.Id, stored.CustomAttributeTemplate.Id);
            Assert.Equal("high", stored.Value);
            Assert.False(File.Exists(Path.Combine(importDir, name)));
            // Searched recursively, because the archive may place the file in a subdirectory.
            Assert.Single(Directory.GetFiles(ConfigurationManager.AppSettings["archiveDir"], name, SearchOption.AllDirectories));
            Assert.Contains("import@localhost", MailServer.Received(token).Single());
        }

        [Fact]
        public void TheInterfaceUserIsCreatedOnceInTheDefaultLocale()
        {
            IGlobalSettings settings = fixture.Get<IGlobalSettings>("globalSettings");
            // The global settings are shared by the fixture, so the old default locale is restored
            // in the finally block.
            Locale before = settings.defaultLocale;
            Country country = new Country { boCountryId = UserArea.Unique("c"), isoCode = "DE" };
            fixture.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(country);
            settings.defaultLocale = new Locale { boLocaleId = UserArea.Unique("l"), country = country };
            fixture.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(settings.defaultLocale);
            try
            {
                string login = UserArea.Unique("interface");
                User created = utils.GetInterfaceUser(login);

                // A second call with the same login returns the same user instead of creating
                // another.
                Assert.Equal(created.Id, utils.GetInterfaceUser(login).Id);
                // The new user's country comes from the default locale's country set above.
                Assert.Equal(country.Id, fixture.Get<IUserManager>("userManager").GetUserByLoginName(login).country.Id);
                Assert.False(created.emailNotification);
            }
            finally
            {
                settings.defaultLocale = before;
            }
        }

        [Fact]
        public void OnlyANonEmptyFileOfTheMaskIsAnImportFile()
        {
            // An empty file that matches the .xml mask and a non-empty file that does not match
            // it: neither counts as an import file.
            File.WriteAllText(Path.Combine(importDir, UserArea.Unique("empty-") + ".xml"), "");
            File.WriteAllText(Path.Combine(importDir, UserArea.Unique("other-") + ".txt"), "<case/>");

            Assert.Null(utils.GetCurrentImportFile());
            // ArchiveAllFiles moves every file regardless of mask or size, leaving the directory
            // empty.
            utils.ArchiveAllFiles(importDir);
            Assert.Empty(Directory.GetFiles(importDir));
        }

        [Fact]
        public void AnUnknownCustomAttributeStopsTheDefinitionsButOnlySkipsAnImportedValue()
        {
            CiTenant tenant = new CiTenant(fixture);
            CustomAttributeTemplate urgency = DefineUrgency();
            Hashtable definitions = new Hashtable();
            utils.InitializeCustomAttributeTemplatesFromXml(OwnerClass.SupportCase, tenant.Mandator, definitions);
            IList values = new ArrayList();

            // A name missing from the definitions is skipped and adds no value.
            utils.UpdateCustomAttributeValue(definitions, OwnerClass.SupportCase + "_colour", "red", values);
            Assert.Empty(values);
            // A known name adds a value that is bound to the urgency template.
            utils.UpdateCustomAttributeValue(definitions, OwnerClass.SupportCase + "_urgency", "low", values);
            Assert.Equal("low", values.Cast<CustomAttribute>().Single(_value => _value.CustomAttributeTemplate.Id == urgency.Id).Value);

            // Points the definitions at a template id that was never saved.
            WriteDefinitions(UserArea.Unique("missing"));
            Exception unknown = Assert.Throws<Exception>(() => utils.InitializeCustomAttributeTemplatesFromXml(OwnerClass.SupportCase, tenant.Mandator, new Hashtable()));
            Assert.Contains("Could not find SupportCase custom attribute", unknown.Message);
        }
    }
}
