/*
 * Checks that a service request is built from a stored XML template, sent to the process that
 * StandIn starts, and recorded only when it succeeds. Configure saves a template or value list
 * under a new mandator-dependent configuration type. CaseWithItem makes a case linked to one
 * configuration item, and ParseSapRequestXmlMappingConfiguration fills the template's [DATA:...]
 * markers from that case before CallSapRequestServiceForCase sends it. A successful call is
 * checked in the response, in what the process logged, in the stored notification and in the case
 * history, while a failed call must leave no notification and no history entry.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using CalsaVel.Domain;
using CalsaVel.SapRequestService;
using CalsaVel.Service;
using CalsaVel.Support;
using CalsaVel.Support.Xml;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J23: SAP service requests, notifications and value lists. The request is built from the
    /// tenant's SAP_SERVICE_REQUEST configuration filled from the case's configuration item and
    /// sent to the SAP ERP stand-in (stubs/WebServices/sap_erp_service.py) on the port of the
    /// ServiceRequestERPCreateRequestConfirmation_Out_V1 setting.
    /// </summary>
    [Collection("context")]
    public class SapTests
    {
        /// <summary>
        /// Must equal the port in the URL that the service-request setting names, because the
        /// manager sends to that URL and never sees this constant; if they differ, the calls inside
        /// the using blocks get no answer.
        /// </summary>
        private const int SapPort = 8791;

        /// <summary>
        /// The [DATA:Entity.field] markers are filled per case: SerialID from the linked
        /// configuration item's name, BuyerDocumentID from the case's boSupportCaseId, and
        /// ContentText from its problemDescription, which is where the success fact's 'It does not
        /// work' comes from. The error fact strips the TypeCode element from this text.
        /// </summary>
        private const string REQUEST = "<ServiceRequest xmlns=\"http://CalsaVel/SapServiceRequestSchema.xsd\"><ServicePlantID>P100</ServicePlantID>"
                                       + "<SerialID>[DATA:ConfigurationItem.name]</SerialID><TypeCode>ZS01</TypeCode>"
                                       + "<BuyerDocument><BuyerDocumentID>[DATA:SupportCase.boSupportCaseId]</BuyerDocumentID><BuyerDocumentIDDate>2021-05-03</BuyerDocumentIDDate></BuyerDocument>"
                                       + "<SalesAndServiceBusinessArea><SalesOrganisationID>1000</SalesOrganisationID><DistributionChannelCode>10</DistributionChannelCode>"
                                       + "<DivisionCode>00</DivisionCode></SalesAndServiceBusinessArea><Description languageCode=\"EN\">Device does not start</Description>"
                                       + "<TextCollection actionCode=\"01\"><Text actionCode=\"01\"><ContentText languageCode=\"EN\">[DATA:SupportCase.problemDescription]</ContentText></Text>"
                                       + "</TextCollection><PartyCollection><Party><PartyRoleCode>AG</PartyRoleCode><InternalID>0000100001</InternalID></Party></PartyCollection></ServiceRequest>";

        /// <summary>
        /// Organisation 1000 has type code ZS01 with filled plant, work-centre and planning-plant
        /// lists, and 2000 has ZS02 with all four lists present but empty. The failure fact removes
        /// the empty &lt;ServicePlants /&gt; element, which shows that each collection element must
        /// be present even when it holds nothing.
        /// </summary>
        private const string VALUE_LIST = "<SapValueListConfiguration xmlns=\"http://CalsaVel/SapValueListConfigurationSchema.xsd\">"
                                          + "<SalesOrganisation><SalesOrganisationId>1000</SalesOrganisationId><TypeCodes><TypeCode><TypeCodeId>ZS01</TypeCodeId>"
                                          + "<TypeCodeName>Repair</TypeCodeName><DistributionChannelCode>10</DistributionChannelCode><DivisionCode>00</DivisionCode>"
                                          + "<ServicePlants><ServicePlant>P100</ServicePlant><ServicePlant>P200</ServicePlant></ServicePlants>"
                                          + "<ServiceWorkCentres><ServiceWorkCentre>WC01</ServiceWorkCentre></ServiceWorkCentres>"
                                          + "<ServiceWorkCentrePlants><ServiceWorkCentrePlant>P100</ServiceWorkCentrePlant></ServiceWorkCentrePlants>"
                                          + "<ServicePlanningPlants><ServicePlanningPlant>P100</ServicePlanningPlant></ServicePlanningPlants></TypeCode></TypeCodes></SalesOrganisation>"
                                          + "<SalesOrganisation><SalesOrganisationId>2000</SalesOrganisationId><TypeCodes><TypeCode><TypeCodeId>ZS02</TypeCodeId>"
                                          + "<TypeCodeName>Maintenance</TypeCodeName><DistributionChannelCode>20</DistributionChannelCode><DivisionCode>01</DivisionCode>"
                                          + "<ServicePlants /><ServiceWorkCentres /><ServiceWorkCentrePlants /><ServicePlanningPlants /></TypeCode></TypeCodes></SalesOrganisation>"
                                          + "</SapValueListConfiguration>";

        private readonly IncidentArea area;
        private readonly ISapRequestServiceManager sap;
        private readonly ISapServiceNotificationManager notifications;

        public SapTests(ContextFixture _fixture)
        {
            MailServer.Start();
            area = new IncidentArea(_fixture);
            sap = area.Get<ISapRequestServiceManager>("sapRequestServiceManager");
            notifications = area.Get<ISapServiceNotificationManager>("sapServiceNotificationManager");
        }

        /// <summary>
        /// Stores the configuration under a new type of the name for the tenant's mandator.
        /// </summary>
        private void Configure(string _type, string _xml)
        {
            // AllowsMandatorDependency lets the configuration below be bound to area.Mandator, and
            // the type is saved first so that the configuration refers to a stored type.
            XmlConfigurationType type = new XmlConfigurationType { Name = _type, ConfigArea = "SAP", AllowsMandatorDependency = true };
            area.Get<IXmlConfigurationTypeManager>("xmlConfigurationTypeManager").SaveXmlConfiguration(type);
            area.Get<IXmlConfigurationManager>("xmlConfigurationManager").SaveXmlConfiguration(
                new XmlConfiguration { XmlConfigurationType = type, Name = UserArea.Unique("conf "), Configuration = _xml, Mandator = area.Mandator });
        }

        /// <summary>
        /// The item's name is what later fills SerialID; the item is saved before the link so that
        /// the link points at a stored item.
        /// </summary>
        private Case CaseWithItem(string _itemName)
        {
            Case incident = area.NewCase("SAP");
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = _itemName, status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            area.Get<ISupportCaseConfigurationItemManager>("supportCaseConfigurationItemManager").Save(new SupportCaseConfigurationItem { SupportCase = incident, ConfigurationItem = item });
            return incident;
        }

        [Fact]
        public void ASapServiceRequestIsCreatedForACaseAndItsConfirmationStored()
        {
            Configure("SAP_SERVICE_REQUEST", REQUEST);
            string serial = UserArea.Unique("SN-");
            Case incident = CaseWithItem(serial);

            // Disposing ends the process at the close of the block, so every call that needs an
            // answer sits inside it.
            using (StandIn erp = new StandIn("sap_erp_service.py", SapPort))
            {
                Assert.True(sap.IsSapRequestServiceUrlConfigured());
                SrvcReqERPCrteReqMsg_s_V1 request = sap.ParseSapRequestXmlMappingConfiguration(incident);
                // languageCode comes from the attribute on ContentText in REQUEST, so attributes
                // as well as element text are carried into the parsed request.
                Assert.Equal("EN", request.ServiceRequest.TextCollection.Text.Single().ContentText.languageCode);

                // The confirmation id that comes back is 'SR-' followed by the case's
                // boSupportCaseId, and the same id is the key the stored notification is read back
                // by.
                SapNotificationServiceResponseContainer response = sap.CallSapRequestServiceForCase(request, incident);

                Assert.True(response.Successful);
                Assert.Equal("SR-" + incident.boSupportCaseId, response.SapNotificationId);
                // Requests filters the process's log by substrings. Exactly one logged request
                // must hold the user, this case's serial, the problem text and its language, with
                // elements flattened to paths and attributes written as path@name.
                Assert.Single(erp.Requests("\"user\": \"servicedesk\"", "\"ServiceRequest/SerialID\": \"" + serial + "\"",
                                           "\"ServiceRequest/TextCollection/Text/ContentText\": \"It does not work\"",
                                           "\"ServiceRequest/TextCollection/Text/ContentText@languageCode\": \"EN\""));
            }
            // Read after the using block: the notification was stored during the call, so fetching
            // it needs no running service.
            SapServiceNotification stored = notifications.GetSapServiceNotificationByBoId("SR-" + incident.boSupportCaseId);
            Assert.Equal(incident.Id, stored.Case.Id);
            Assert.Contains("<SerialID>" + serial + "</SerialID>", stored.SentXmlData);
            // The per-case lookup returns a DataTable; it must have exactly one row, whose
            // tbSapServiceNotification_ID equals the stored entity's Id.
            Assert.Equal(stored.Id, Convert.ToInt64(notifications.GetSapServiceNotificationsByCaseId(incident.Id).Rows.Cast<DataRow>().Single()["tbSapServiceNotification_ID"]));
            Assert.Contains("CaseHistory.Sap.ServiceNotification.Created", area.History(incident));
        }

        /// <summary>
        /// Lists keep document order (P100 before P200), all organisations come back in document
        /// order, and an unknown organisation yields null rather than an exception.
        /// </summary>
        [Fact]
        public void AValueListIsParsed()
        {
            Configure("SAP_VALUELIST_CONFIGURATION", VALUE_LIST);
            ISapValueListManager valueLists = area.Get<ISapValueListManager>("sapValueListManager");

            SapValueList repair = valueLists.GetParsedValueListBySalesOrganisation("1000");
            var typeCode = repair.TypeCodes.Single();
            Assert.Equal("Repair", typeCode.TypeCodeName);
            Assert.Equal(new[] { "P100", "P200" }, typeCode.ServicePlants);
            Assert.Equal(new[] { "WC01" }, typeCode.ServiceWorkCentres);

            Assert.Equal(new[] { "1000", "2000" }, valueLists.GetAllParsedValueLists().Select(_list => _list.SalesOrganisation).ToArray());
            Assert.Null(valueLists.GetParsedValueListBySalesOrganisation("3000"));
        }

        [Fact]
        public void AValueListThatCannotBeParsedNamesTheTypeBeingParsed()
        {
            // Only organisation 2000 loses its ServicePlants element, and parsing it throws a
            // plain Exception whose message names the collection and the target type.
            Configure("SAP_VALUELIST_CONFIGURATION", VALUE_LIST.Replace("<ServicePlants />", string.Empty));
            Exception error = Assert.Throws<Exception>(() => area.Get<ISapValueListManager>("sapValueListManager").GetParsedValueListBySalesOrganisation("2000"));
            Assert.Contains("ServicePlants mapped with COLLECTION for CalsaVel.Support.Xml.TypeCode", error.Message);
        }

        [Fact]
        public void AnErrorLogFromSapStoresNoNotification()
        {
            // Without TypeCode the process answers with an error log instead of a confirmation.
            Configure("SAP_SERVICE_REQUEST", REQUEST.Replace("<TypeCode>ZS01</TypeCode>", string.Empty));
            Case incident = CaseWithItem(UserArea.Unique("SN-"));
            // Parsed before the process starts, since filling the template reads only the stored
            // configuration and the case.
            SrvcReqERPCrteReqMsg_s_V1 request = sap.ParseSapRequestXmlMappingConfiguration(incident);

            using (StandIn erp = new StandIn("sap_erp_service.py", SapPort))
            {
                SapNotificationServiceResponseContainer response = sap.CallSapRequestServiceForCase(request, incident);

                Assert.False(response.Successful);
                // ErrorMessages groups the returned messages by their code; SR_CREATE/001 carries
                // this single message.
                Assert.Equal(new[] { "Field ServiceRequest/TypeCode is missing" }, response.ErrorMessages["SR_CREATE/001"]);
                // Shows that the failing request still reached the process exactly once.
                Assert.Single(erp.Requests("\"id\": \"\""));
            }
            // With SAP out of reach the call fails and nothing is stored either.
            Assert.Throws<WebException>(() => sap.CallSapRequestServiceForCase(request, incident));
            // This count covers both failed calls: the one answered with an error log and the one
            // that could not reach the service.
            Assert.Equal(0, notifications.GetSapServiceNotificationsByCaseId(incident.Id).Rows.Count);
            Assert.DoesNotContain("CaseHistory.Sap.ServiceNotification.Created", area.History(incident));

            // Without a configuration item there is nothing to fill the request from.
            Assert.Throws<ArgumentException>(() => sap.ParseSapRequestXmlMappingConfiguration(area.NewCase("No item")));
        }
    }
}
