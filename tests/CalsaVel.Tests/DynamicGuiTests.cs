/*
 * Checks how configuration documents are validated, stored and parsed.
 * IDynamicGUIConfigurationManager tells Display from Edit documents, saves them per GUI type and
 * parses the one it serves into DynamicDisplayConfiguration or DynamicEditConfiguration; when a
 * type has no custom document, its shipped core one is served. IXmlConfigurationManager validates
 * documents, returning the schema namespace, and stores them per configuration type and mandator,
 * where a second configuration for the same type and mandator updates the first. Failures surface
 * as distinct exceptions: XmlSchemaException for an unknown namespace or a rejected GUI document,
 * XmlSchemaValidationException for a document that breaks a known schema, and XmlException for
 * malformed text.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Schema;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support.Xml;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// Dynamic GUI configurations (Display and Edit schema) and XML configurations (SAP value lists
    /// and SAP service requests), each kind checked against its embedded schema.
    /// </summary>
    [Collection("context")]
    public class DynamicGuiTests
    {
        /// <summary>
        /// A valid Display document: a Display area with text and a link to a customer, plus a
        /// Tooltip area.
        /// </summary>
        private const string DISPLAY = "<DynamicDisplayConfiguration xmlns=\"http://CalsaVel/DisplaySchema.xsd\">"
                                       + "<Area type=\"Display\">Customer: <link key=\"CustomerId\" resultType=\"Customer\">Open customer</link></Area>"
                                       + "<Area type=\"Tooltip\">Tooltip text</Area></DynamicDisplayConfiguration>";

        /// <summary>
        /// Expected to fail the Display schema; its area type and its link's attributes differ from
        /// DISPLAY.
        /// </summary>
        private const string DISPLAY_INVALID = "<DynamicDisplayConfiguration xmlns=\"http://CalsaVel/DisplaySchema.xsd\">"
                                               + "<Area type=\"Sidebar\">Text <link key=\"CustomerId\">Open</link></Area></DynamicDisplayConfiguration>";

        /// <summary>
        /// A valid Edit document. The MasterData area holds a complete md field, a Placeholder and
        /// a ca field whose Mandatory is "yes"; the ContactPerson area is empty and the custom
        /// attribute area is visible.
        /// </summary>
        private const string EDIT = "<DynamicEditConfiguration xmlns=\"http://CalsaVel/EditSchema.xsd\" customizeLayout=\"true\">"
                                    + "<Area id=\"MasterData\"><Field type=\"md\" visible=\"true\"><Target>Name</Target><Mandatory>true</Mandatory><Readonly>false</Readonly>"
                                    + "<EditRight>Customer.Edit</EditRight><VisibilityRight>Customer.Show</VisibilityRight></Field><Placeholder />"
                                    + "<Field type=\"ca\" visible=\"false\"><Target>ContractNumber</Target><Mandatory>yes</Mandatory></Field></Area>"
                                    + "<Area id=\"ContactPerson\" /><NotSortedCustomAttributeArea visible=\"true\" /></DynamicEditConfiguration>";

        /// <summary>
        /// Differs from a valid Edit document by the field type "xx" and is expected to be rejected
        /// by the Edit schema.
        /// </summary>
        private const string EDIT_INVALID = "<DynamicEditConfiguration xmlns=\"http://CalsaVel/EditSchema.xsd\">"
                                            + "<Area id=\"MasterData\"><Field type=\"xx\" visible=\"true\"><Target>Name</Target></Field></Area></DynamicEditConfiguration>";

        /// <summary>
        /// One sales organisation, 1000, with one type code that carries two service plants and one
        /// work centre; the other lists are empty.
        /// </summary>
        private const string VALUE_LIST = "<SapValueListConfiguration xmlns=\"http://CalsaVel/SapValueListConfigurationSchema.xsd\"><SalesOrganisation>"
                                          + "<SalesOrganisationId>1000</SalesOrganisationId><TypeCodes><TypeCode><TypeCodeId>ZS01</TypeCodeId><TypeCodeName>Repair</TypeCodeName>"
                                          + "<DistributionChannelCode>10</DistributionChannelCode><DivisionCode>00</DivisionCode>"
                                          + "<ServicePlants><ServicePlant>P100</ServicePlant><ServicePlant>P200</ServicePlant></ServicePlants>"
                                          + "<ServiceWorkCentres><ServiceWorkCentre>WC01</ServiceWorkCentre></ServiceWorkCentres><ServiceWorkCentrePlants />"
                                          + "<ServicePlanningPlants /></TypeCode></TypeCodes></SalesOrganisation></SapValueListConfiguration>";

        /// <summary>
        /// Shaped like VALUE_LIST, but the type code has no TypeCodeName and its lists are empty;
        /// validation is expected to fail.
        /// </summary>
        private const string VALUE_LIST_INVALID = "<SapValueListConfiguration xmlns=\"http://CalsaVel/SapValueListConfigurationSchema.xsd\"><SalesOrganisation>"
                                                  + "<SalesOrganisationId>1000</SalesOrganisationId><TypeCodes><TypeCode><TypeCodeId>ZS01</TypeCodeId>"
                                                  + "<DistributionChannelCode>10</DistributionChannelCode><DivisionCode>00</DivisionCode><ServicePlants /><ServiceWorkCentres />"
                                                  + "<ServiceWorkCentrePlants /><ServicePlanningPlants /></TypeCode></TypeCodes></SalesOrganisation></SapValueListConfiguration>";

        /// <summary>
        /// A valid service request with plant, buyer document, sales organisation, description, one
        /// text and one party.
        /// </summary>
        private const string SERVICE_REQUEST = "<ServiceRequest xmlns=\"http://CalsaVel/SapServiceRequestSchema.xsd\"><ServicePlantID>P100</ServicePlantID>"
                                               + "<BuyerDocument><BuyerDocumentID>PO-42</BuyerDocumentID></BuyerDocument>"
                                               + "<SalesAndServiceBusinessArea><SalesOrganisationID>1000</SalesOrganisationID></SalesAndServiceBusinessArea>"
                                               + "<Description languageCode=\"EN\">Device does not start</Description><TextCollection actionCode=\"01\"><Text actionCode=\"01\">"
                                               + "<ContentText languageCode=\"EN\">Failure at start-up.</ContentText></Text></TextCollection>"
                                               + "<PartyCollection><Party><PartyRoleCode>AG</PartyRoleCode><InternalID>0000100001</InternalID></Party></PartyCollection></ServiceRequest>";

        /// <summary>
        /// Unlike SERVICE_REQUEST, its Text element is empty and PartyCollection is missing;
        /// validation is expected to fail.
        /// </summary>
        private const string SERVICE_REQUEST_INVALID = "<ServiceRequest xmlns=\"http://CalsaVel/SapServiceRequestSchema.xsd\"><ServicePlantID>P100</ServicePlantID>"
                                                       + "<BuyerDocument><BuyerDocumentID>PO-42</BuyerDocumentID></BuyerDocument>"
                                                       + "<SalesAndServiceBusinessArea><SalesOrganisationID>1000</SalesOrganisationID></SalesAndServiceBusinessArea>"
                                                       + "<Description languageCode=\"EN\">Device does not start</Description>"
                                                       + "<TextCollection actionCode=\"01\"><Text actionCode=\"01\" /></TextCollection></ServiceRequest>";

        private readonly ContextFixture fixture;
        private readonly IDynamicGUIConfigurationManager guiConfigurations;
        private readonly IXmlConfigurationManager xmlConfigurations;

        public DynamicGuiTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            guiConfigurations = _fixture.Get<IDynamicGUIConfigurationManager>("dynamicGUIConfigurationManager");
            xmlConfigurations = _fixture.Get<IXmlConfigurationManager>("xmlConfigurationManager");
        }

        /// <summary>
        /// LoadXml throws XmlException on malformed text, so only well-formed constants are passed
        /// here.
        /// </summary>
        private static XmlDocument Document(string _xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(_xml);
            return document;
        }

        /// <summary>
        /// The check and validate methods read the document from a stream, so the text is wrapped
        /// as UTF-8 bytes in a MemoryStream.
        /// </summary>
        private static Stream Stream(string _xml)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(_xml));
        }

        /// <summary>
        /// Each call creates a new configuration type with the given name, which allows a mandator
        /// dependency and lies in the configuration area that GetXmlConfigurations filters on
        /// later. It then stores one configuration of that type with a unique name under the
        /// mandator of the current user's role.
        /// </summary>
        private XmlConfiguration StoreXml(string _typeName, string _xml)
        {
            XmlConfigurationType type = new XmlConfigurationType { Name = _typeName, ConfigArea = "SAP", AllowsMandatorDependency = true };
            fixture.Get<IXmlConfigurationTypeManager>("xmlConfigurationTypeManager").SaveXmlConfiguration(type);
            XmlConfiguration configuration = new XmlConfiguration
            {
                XmlConfigurationType = type, Name = UserArea.Unique("conf "), Configuration = _xml,
                Mandator = fixture.Get<IUserContextManager>("userContextManager").CurrentUser.currentRole.mandator
            };
            xmlConfigurations.SaveXmlConfiguration(configuration);
            return configuration;
        }

        [Fact]
        public void AGuiConfigurationAndAnXmlConfigurationAreStoredParsedAndReadBack()
        {
            // CiTenant is built for its effect on the fixture; each test here starts with one.
            new CiTenant(fixture);
            // The unique name lets GetAllDynamicGuiConfigurations below find exactly this record
            // among earlier ones.
            string name = UserArea.Unique("Case customer ");

            // For a document in the Display namespace, CheckXmlConfiguration answers with the
            // schema kind "Display".
            Assert.Equal("Display", guiConfigurations.CheckXmlConfiguration(Stream(DISPLAY), new XmlDocument()));
            guiConfigurations.SaveDynamicGuiConfiguration(Document(DISPLAY), DynamicGUITypes.CASE_ASP, name, "shown in the case", true);
            // For a valid document, ValidateConfiguration returns the namespace of the schema it
            // matched.
            Assert.Equal("http://CalsaVel/SapValueListConfigurationSchema.xsd", xmlConfigurations.ValidateConfiguration(Stream(VALUE_LIST), new XmlDocument()));
            XmlConfiguration valueList = StoreXml("SAP_VALUELIST_CONFIGURATION", VALUE_LIST);

            DynamicDisplayConfiguration parsed = guiConfigurations.GetParsedConfigurationByGuiType<DynamicDisplayConfiguration>(DynamicGUITypes.CASE_ASP);
            Assert.Contains("Open customer", parsed.Display.Content);
            // An area's content is kept as the area's own markup, with the namespace declaration
            // dropped and a space before the closing bracket of the start tag, so the comparison
            // must use that exact form.
            Assert.Equal("<Area type=\"Tooltip\" >Tooltip text</Area>", parsed.Tooltip.Content);
            // GetAllDynamicGuiConfigurations with a null first argument lists all stored
            // configurations, and exactly one of them carries the unique name.
            Assert.Single(guiConfigurations.GetAllDynamicGuiConfigurations(null, SortDirection.Ascending), _configuration => _configuration.Name == name);
            // The stored configuration comes back with its text unchanged.
            XmlConfiguration loaded = xmlConfigurations.GetCorrectXmlConfigurationByType(valueList.XmlConfigurationType.Name);
            Assert.Equal(VALUE_LIST, loaded.Configuration);
            // The value list is found by sales organisation id, and ServicePlants keeps the
            // document order P100, P200.
            Support.Xml.TypeCode typeCode = fixture.Get<ISapValueListManager>("sapValueListManager").GetParsedValueListBySalesOrganisation("1000").TypeCodes.Single();
            Assert.Equal("Repair", typeCode.TypeCodeName);
            Assert.Equal(new[] { "P100", "P200" }, typeCode.ServicePlants);
        }

        [Fact]
        public void AnEditConfigurationIsParsedIntoAreasAndFields()
        {
            new CiTenant(fixture);
            // For a document in the Edit namespace, the check answers "Edit".
            Assert.Equal("Edit", guiConfigurations.CheckXmlConfiguration(Stream(EDIT), new XmlDocument()));
            guiConfigurations.SaveDynamicGuiConfiguration(Document(EDIT), DynamicGUITypes.CUSTOMER_EDIT, UserArea.Unique("Customer form "), null, true);

            // Parsing maps the type codes md and ca to FieldType.MasterData and
            // FieldType.CustomAttribute, turns the Placeholder element into a PlaceHolder field at
            // its position, and keeps areas and fields in document order.
            DynamicEditConfiguration parsed = guiConfigurations.GetParsedConfigurationByGuiType<DynamicEditConfiguration>(DynamicGUITypes.CUSTOMER_EDIT);

            Assert.True(parsed.CustomizeLayout);
            Assert.True(parsed.NotSortedCustomAttributeAreaVisible);
            Assert.Equal(new[] { "MasterData", "ContactPerson" }, parsed.Areas.Select(_area => _area.Type));
            Field[] fields = parsed.Areas[0].Fields.ToArray();
            Assert.Equal(new[] { FieldType.MasterData, FieldType.PlaceHolder, FieldType.CustomAttribute }, fields.Select(_field => _field.Type).ToArray());
            // The "true"/"false" values become booleans, while Mandatory "yes" on the third field
            // is read as false.
            Assert.True(fields[0].Visible && fields[0].Mandantory && !fields[0].Readonly);
            Assert.Equal("Customer.Edit", fields[0].EditRight);
            Assert.Equal("ContractNumber", fields[2].Target);
            Assert.False(fields[2].Mandantory);
        }

        [Fact]
        public void GuiDocumentsThatBreakTheirSchemaOrHaveNoneAreRefusedAndNotStored()
        {
            new CiTenant(fixture);
            // Both saves must throw. The existence checks below show that neither type was left
            // with a custom configuration.
            Assert.Throws<XmlSchemaException>(() => guiConfigurations.SaveDynamicGuiConfiguration(Document(DISPLAY_INVALID), DynamicGUITypes.CASE_COMPANY, "invalid", null, true));
            Assert.Throws<XmlSchemaException>(() => guiConfigurations.SaveDynamicGuiConfiguration(Document(EDIT_INVALID), DynamicGUITypes.COMPANY_EDIT, "invalid", null, true));
            // A root in a namespace with no known schema is rejected with XmlSchemaException
            // rather than ignored.
            Assert.Throws<XmlSchemaException>(() => guiConfigurations.CheckXmlConfiguration(Stream("<Area xmlns=\"http://CalsaVel/Other.xsd\" />"), new XmlDocument()));

            Assert.False(guiConfigurations.CheckIfCustomDynamicGuiConfigurationExists(DynamicGUITypes.CASE_COMPANY, true));
            Assert.False(guiConfigurations.CheckIfCustomDynamicGuiConfigurationExists(DynamicGUITypes.COMPANY_EDIT, true));
            IDynamicGUITypeManager types = fixture.Get<IDynamicGUITypeManager>("dynamicGUITypeManager");
            // GUI types are grouped by schema kind; a string that is not a schema kind, such as an
            // area type, raises ArgumentException.
            Assert.Contains(types.GetGuiTypesBySchema(DynamicGuiSchemaTypes.EDIT), _type => _type.Name == DynamicGUITypes.COMPANY_EDIT);
            Assert.Throws<ArgumentException>(() => types.GetGuiTypesBySchema("Sidebar"));
        }

        [Fact]
        public void SapDocumentsAreCheckedAgainstTheirSchemas()
        {
            new CiTenant(fixture);
            Assert.Equal("http://CalsaVel/SapServiceRequestSchema.xsd", xmlConfigurations.ValidateConfiguration(Stream(SERVICE_REQUEST), new XmlDocument()));

            // Well-formed documents that break a known schema raise XmlSchemaValidationException.
            Assert.Throws<XmlSchemaValidationException>(() => xmlConfigurations.ValidateConfiguration(Stream(SERVICE_REQUEST_INVALID), new XmlDocument()));
            Assert.Throws<XmlSchemaValidationException>(() => xmlConfigurations.ValidateConfiguration(Stream(VALUE_LIST_INVALID), new XmlDocument()));
            // DISPLAY is valid GUI XML, but the XML configuration manager knows no schema for its
            // namespace and answers with XmlSchemaException.
            Assert.Throws<XmlSchemaException>(() => xmlConfigurations.ValidateConfiguration(Stream(DISPLAY), new XmlDocument()));
            // Unterminated text raises XmlException.
            Assert.Throws<XmlException>(() => xmlConfigurations.ValidateConfiguration(Stream("<ServiceRequest"), new XmlDocument()));
        }

        [Fact]
        public void ATypeWithoutACustomConfigurationIsServedItsShippedCoreOne_WhichIsNotDeleted()
        {
            new CiTenant(fixture);
            // CASE_INFO_PANEL has no custom configuration here, and what is served for it has no
            // Display area.
            Assert.Null(guiConfigurations.GetParsedConfigurationByGuiType<DynamicDisplayConfiguration>(DynamicGUITypes.CASE_INFO_PANEL).Display);
            // The DAO call with a null second argument is expected to return exactly one core
            // configuration for USER_EDIT; the parsed form of that configuration has no areas.
            DynamicGUIConfiguration core = fixture.Get<IDynamicGUIConfigurationDAO>("dynamicGUIConfigurationDAO").LoadDynamicGuiConfigurationForGuiType(DynamicGUITypes.USER_EDIT, null, true).Single();
            Assert.Empty(guiConfigurations.GetParsedConfigurationByGuiType<DynamicEditConfiguration>(DynamicGUITypes.USER_EDIT).Areas);
            // Deleting the core configuration by id is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => guiConfigurations.DeleteDynamicGuiConfiguration(core.Id));

            // While a custom configuration exists it is served instead of the core one; deleting
            // it leaves the core one in place and readable by id.
            guiConfigurations.SaveDynamicGuiConfiguration(Document(EDIT), DynamicGUITypes.USER_EDIT, "custom", null, true);
            Assert.Equal("MasterData", guiConfigurations.GetParsedConfigurationByGuiType<DynamicEditConfiguration>(DynamicGUITypes.USER_EDIT).Areas[0].Type);
            Assert.True(guiConfigurations.CheckIfCustomDynamicGuiConfigurationExists(DynamicGUITypes.USER_EDIT, true));
            guiConfigurations.DeleteCustomDynamicGuiConfiguration(DynamicGUITypes.USER_EDIT, true);
            Assert.False(guiConfigurations.CheckIfCustomDynamicGuiConfigurationExists(DynamicGUITypes.USER_EDIT, true));
            Assert.Equal(core.Id, guiConfigurations.GetDynamicGuiConfigurationById(core.Id).Id);
        }

        [Fact]
        public void OneXmlConfigurationPerTypeAndTenantIsUpdatedInPlace()
        {
            // The second configuration uses tenant.Mandator and the stored configuration's type,
            // so it matches the stored one on both.
            CiTenant tenant = new CiTenant(fixture);
            XmlConfiguration stored = StoreXml(UserArea.Unique("REQUEST"), SERVICE_REQUEST);
            XmlConfiguration second = new XmlConfiguration { XmlConfigurationType = stored.XmlConfigurationType, Mandator = tenant.Mandator, Name = "second", Configuration = VALUE_LIST };

            // CheckIfConfigurationAlreadyExists reports the match. UpdateExistingConfiguration
            // then writes the new name and text into the stored row instead of adding a row, so
            // reading the stored id returns the new values.
            Assert.True(xmlConfigurations.CheckIfConfigurationAlreadyExists(second));
            xmlConfigurations.UpdateExistingConfiguration(second);

            XmlConfiguration updated = xmlConfigurations.GetXmlConfigurationById(stored.Id);
            Assert.Equal("second", updated.Name);
            Assert.Equal(VALUE_LIST, updated.Configuration);
            // Listing by area, type, sort column and direction gives a single row, whose id is
            // read from column tbXmlConfiguration_ID as a long.
            DataTable listed = xmlConfigurations.GetXmlConfigurations("SAP", stored.XmlConfigurationType, "name", SortDirection.Ascending);
            Assert.Equal(new[] { stored.Id }, listed.Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbXmlConfiguration_ID"])));

            // After deletion the type has no configurations: the list is empty, and
            // GetCorrectXmlConfigurationByType returns null rather than throwing.
            xmlConfigurations.DeleteById(stored.Id);
            Assert.Empty(xmlConfigurations.GetXmlConfigurationByType(stored.XmlConfigurationType.Name));
            Assert.Null(xmlConfigurations.GetCorrectXmlConfigurationByType(stored.XmlConfigurationType.Name));
        }
    }
}
