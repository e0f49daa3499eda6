/*
 * Checks the persistence template against the database: saving an object with references and
 * loading it by id, clearing a reference, deleting, and loading by a condition built with braces,
 * a null test and an OR. Ids are cut from a new GUID so each test's rows are its own.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using Xunit;

namespace CalsaVel.Tests
{
    [Collection("context")]
    public class PersistenceTests
    {
        private readonly IPersistenceTemplate template;

        public PersistenceTests(ContextFixture _fixture)
        {
            template = _fixture.Get<IPersistenceTemplate>("persistenceTemplate");
        }

        [Fact]
        public void AnObjectWithReferencesIsSavedAndLoadedBack()
        {
            // One business id is shared by three objects of different types.
            string id = Guid.NewGuid().ToString("N").Substring(0, 10);
            Language language = new Language { boLanguageId = id, isoCode = "de" };
            Country country = new Country { boCountryId = id, description = "Germany", isoCode = "DE" };
            template.SaveObject(language);
            template.SaveObject(country);
            Locale locale = new Locale { boLocaleId = id, language = language, country = country };
            template.SaveObject(locale);
            // After SaveObject the object counts as persistent and has the Id used below.
            Assert.True(locale.isPersistent());

            Locale loaded = (Locale)template.LoadObjectById(typeof(Locale), locale.Id);

            Assert.Equal(id, loaded.boLocaleId);
            // The loaded reference equals the language object that was saved.
            Assert.Equal(language, loaded.language);
            Assert.Equal("de", loaded.language.isoCode);
            Assert.Equal("Germany", loaded.country.description);

            // Setting the reference to null and saving again clears it in the database.
            locale.country = null;
            template.SaveObject(locale);
            Assert.Null(((Locale)template.LoadObjectById(typeof(Locale), locale.Id)).country);
        }

        [Fact]
        public void AMissingIdLoadsNothingAndADeletedObjectIsGone()
        {
            Country country = new Country { boCountryId = Guid.NewGuid().ToString("N").Substring(0, 10), description = "Gone" };
            template.SaveObject(country);
            template.DeleteObject(country);
            // Loading the id of a deleted object gives null rather than an exception.
            Assert.Null(template.LoadObjectById(typeof(Country), country.Id));
        }

        [Fact]
        public void ConditionsTakeValuesAsParametersWithBracesAndNullTests()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 10);
            // Three countries share one id. The last description holds a quote and a comment
            // marker, and it can match only if the value is passed as a parameter, not pasted into
            // the query text.
            template.SaveObject(new Country { boCountryId = id, description = "A", isoCode = null });
            template.SaveObject(new Country { boCountryId = id, description = "B", isoCode = "BB" });
            template.SaveObject(new Country { boCountryId = id, description = "C'; --", isoCode = "CC" });

            IConditionBuilder condition = template.CreateConditionBuilder();
            condition.AddANDStatement("boCountryId", id, "=");
            // The braces group the null test with the OR, so the condition reads id = value AND
            // (isoCode IS NULL OR description = value).
            condition.OpenBrace();
            condition.AddANDStatementNull("isoCode", true);
            condition.AddORStatement("description", "C'; --", "=");
            condition.CloseBrace();

            // Ordered by description, so "A" comes before the "C" row and "B" is left out.
            var found = template.LoadObjectCollectionByConditional(typeof(Country), condition, "description");

            Assert.Equal(2, found.Count);
            Assert.Equal("A", ((Country)found[0]).description);
            Assert.Equal("C'; --", ((Country)found[1]).description);
        }
    }
}
