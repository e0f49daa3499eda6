/*
 * Turns a support case into an SAP service-request web-service call and records the outcome.
 * ParseSapRequestXmlMappingConfiguration takes the case's first configuration item and fills the
 * "SAP_SERVICE_REQUEST" XML template with it through TemplateManager. It then maps the known
 * elements of the resulting XML into the generated request classes. CallSapRequestServiceForCase
 * sends that request through a lazily created SOAP client whose credentials come from app
 * settings. On success it stores a SapServiceNotification holding the request XML, which is
 * rebuilt by the Create*Node writers; on failure it logs SAP's messages. The writers produce the
 * same element layout the Parse* readers accept, so a change on one side needs the matching change
 * on the other. All managers are injected through properties with private getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class SapRequestServiceManager : ISapRequestServiceManager
    {
        /// <summary>
        /// Logs under the fixed name "SapRequestService" rather than the class type, so all
        /// messages of this manager go to that logger.
        /// </summary>
        protected static ILog serviceLog = LogManager.GetLogger("SapRequestService");

        public TemplateManager TemplateManager { private get; set; }

        public ISupportCaseConfigurationItemManager SupportCaseConfigurationItemManager { private get; set; }

        public ISapServiceNotificationManager SapServiceNotificationManager { private get; set; }

        public IXmlConfigurationManager XmlConfigurationManager { private get; set; }

        /// <summary>
        /// Holds the client built on first access to SapRequestService, which is then reused by
        /// every later call on this instance.
        /// </summary>
        private CalsaVel.SapRequestService.ServiceRequestERPCreateRequestConfirmation_Out_V1 sapRequestService;

        public CalsaVel.SapRequestService.ServiceRequestERPCreateRequestConfirmation_Out_V1 SapRequestService
        {
            get
            {
                if(sapRequestService == null)
                {
                    // Login and password are read from app settings only here, so later changes to
                    // those settings do not reach an already created client.
                    sapRequestService = new CalsaVel.SapRequestService.ServiceRequestERPCreateRequestConfirmation_Out_V1();
                    string login = ConfigurationManager.AppSettings["SAPRequestService.login"];
                    string password = ConfigurationManager.AppSettings["SAPRequestService.password"];
                    sapRequestService.Credentials = new NetworkCredential(login, password);
                    sapRequestService.PreAuthenticate = true;
                }
                return sapRequestService;
            }
        }

        #region Message parsing

        public SapRequestService.SrvcReqERPCrteReqMsg_s_V1 ParseSapRequestXmlMappingConfiguration(Case _case)
        {
            // 1. Get the CI for the case.
            SupportCaseConfigurationItem supportCaseCi = GetSupportCaseCiForRequest(_case);

            // 2. Get the XML-Configuration for SapRequest.
            XmlConfiguration configuration = XmlConfigurationManager.GetCorrectXmlConfigurationByType("SAP_SERVICE_REQUEST");
            string sapRequestXmlTemplate = configuration.Configuration;

            // 3. Transform the xml template.
            string parsedXml = TemplateManager.ParseTemplate(sapRequestXmlTemplate, supportCaseCi);
            serviceLog.DebugFormat("Parsed SapRequest for Case {0}: Xml: {1}", _case.Id, parsedXml);
            
            // 4. Transform to sap request object.
            XmlDocument document = new XmlDocument();
            // With no resolver, the template output cannot make XmlDocument fetch external DTDs or
            // entities while loading.
            document.XmlResolver = null;
            document.LoadXml(parsedXml);
            SapRequestService.SrvcReqERPCrteReqMsg_s_V1 request = GetSapRequest(document);
            
            return request;
        }

        /// <summary>
        /// Picks the first configuration item of the case. Several items only produce a debug
        /// message, while none at all raises ArgumentException, which stops request building.
        /// </summary>
        protected SupportCaseConfigurationItem GetSupportCaseCiForRequest(Case _case)
        {
            IList supportCaseConfigurationItems = SupportCaseConfigurationItemManager.LoadAllSupportCaseConfigurationItemsOfCase(_case);
            SupportCaseConfigurationItem supportCaseFirstCI;
            if (supportCaseConfigurationItems.Count > 0)
            {
                //Default is to use the first SupportCaseConfigurationItem of the case.
                supportCaseFirstCI = (SupportCaseConfigurationItem) supportCaseConfigurationItems[0];
                if (supportCaseConfigurationItems.Count > 1)
                {
                    serviceLog.DebugFormat("There is more then one SupportCaseConfigurationItem for SapRequest on Case {0}. Using first SupportCaseCI {1} for SapRequest.", _case.Id, supportCaseFirstCI.Id);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("At least one SupportCaseConfigurationItem is required for SapRequest on Case {0}.", _case.Id));
            }
                
            return supportCaseFirstCI;
        }
 
        /// <summary>
        /// Only direct children of the root element are mapped, matched by exact element name.
        /// Unknown elements are ignored and missing ones leave the property null. A repeated
        /// element overwrites the value set by the earlier one. A document without a root yields a
        /// request with an empty ServiceRequest.
        /// </summary>
        protected SapRequestService.SrvcReqERPCrteReqMsg_s_V1 GetSapRequest(XmlDocument _document)
        {
            SapRequestService.SrvcReqERPCrteReqMsg_s_V1 request = new SapRequestService.SrvcReqERPCrteReqMsg_s_V1();
            request.ServiceRequest = new SapRequestService.SrvcReqERPCrteReq_s_V1SrvcReq();

            if (_document.DocumentElement != null)
            {
                foreach (XmlNode node in _document.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "ServicePlantID":
                            request.ServiceRequest.ServicePlantID = node.InnerText;
                            break;
                        case "ServiceWorkCentreID":
                            request.ServiceRequest.ServiceWorkCentreID = node.InnerText;
                            break;
                        case "ServiceWorkCentrePlantID":
                            request.ServiceRequest.ServiceWorkCentrePlantID = node.InnerText;
                            break;
                        case "ServicePlanningPlantID":
                            request.ServiceRequest.ServicePlanningPlantID = node.InnerText;
                            break;
                        case "SerialID":
                            request.ServiceRequest.SerialID = node.InnerText;
                            break;
                        case "MaterialInternalID":
                            request.ServiceRequest.MaterialInternalID = node.InnerText;
                            break;
                        case "TypeCode":
                            request.ServiceRequest.TypeCode = node.InnerText;
                            break;
                        case "Description": // SHORT_Description
                            request.ServiceRequest.Description = new SapRequestService.SHORT_Description();
                            request.ServiceRequest.Description.Value = node.InnerText;
                            // A Description without the attribute gets an empty language code, not
                            // null.
                            request.ServiceRequest.Description.languageCode = GetAttributeValue(node, "languageCode");
                            break;
                        case "BuyerDocument": // SrvcReqERPCrteReq_s_V1BuyrDoc
                            request.ServiceRequest.BuyerDocument = ParseBuyerDocument(node);
                            break;
                        case "TextCollection": // NOSC_TextCollection
                            request.ServiceRequest.TextCollection = ParseTextCollection(node);
                            break;
                        case "SalesAndServiceBusinessArea": // SrvcReqERPCrteReq_s_V1SlsSrvcBusArea
                            request.ServiceRequest.SalesAndServiceBusinessArea = ParseSalesAndServiceBusinessArea(node);
                            break;
                        case "PartyCollection": // SrvcReqERPCrteReq_s_V1Pty[]
                            request.ServiceRequest.Party = ParsePartyCollection(node);
                            break;
                    }
                }
            }
            return request;
        }
        #endregion

        #region Web service handling
        /// <summary>
        /// Any failure, including one while building the client, is reported as not configured
        /// instead of propagating.
        /// </summary>
        public bool IsSapRequestServiceUrlConfigured()
        {
            try
            {
                return !String.IsNullOrEmpty(SapRequestService.Url);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The SOAP call and response wrapping are inside the try, so transport failures are logged
        /// and rethrown to the caller. Only an answered call reaches the success or message-logging
        /// branches below.
        /// </summary>
        public SapNotificationServiceResponseContainer CallSapRequestServiceForCase(SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _srvcReqErpCrteReqMsgSV1, Case _case)
        {
            SapNotificationServiceResponseContainer sapResponse;
            try
            {
                serviceLog.DebugFormat("Try to transmit SAP Service Notification creation for case with boId: '{0}'", _case.boSupportCaseId);
                SapRequestService.SrvcReqERPCrteConfMsg_s_V1 responseMessage = SapRequestService.CallServiceRequestERPCreateRequestConfirmation_Out_V1(_srvcReqErpCrteReqMsgSV1);
                sapResponse = new SapNotificationServiceResponseContainer(responseMessage);
            }
            catch (Exception exception)
            {
                serviceLog.Error(string.Format("Error while creating SAP notification over the web service for Case with boId '{0}'", _case.boSupportCaseId), exception);
                // The request XML is rebuilt for the log only when debug logging is enabled.
                if(serviceLog.IsDebugEnabled)
                {
                    string document = GetXmlFromRequest(_srvcReqErpCrteReqMsgSV1);
                    serviceLog.DebugFormat("SAP Notification error for Case with boId '{0}' occurred with following Xml:", _case.boSupportCaseId);
                    serviceLog.Debug(document);
                }
                // The bare throw rethrows the original exception with its stack trace.
                throw;
            }

            if(sapResponse.Successful)
            {
                // Only successful replies are stored, together with the XML that was sent when it
                // can be built, so the stored notification shows what SAP received.
                SapServiceNotification sapServiceNotification = new SapServiceNotification();
                sapServiceNotification.BoSapServiceNotificationId = sapResponse.SapNotificationId;
                sapServiceNotification.Case = _case;
                try
                {
                    sapServiceNotification.SentXmlData = GetXmlFromRequest(_srvcReqErpCrteReqMsgSV1);
                }
                catch (NullReferenceException exception)
                {
                    sapServiceNotification.SentXmlData = string.Empty;
                    serviceLog.Error(string.Format("Could not build the sent Xml for SAP Notification '{0}'", sapResponse.SapNotificationId), exception);
                }
                // SaveSapServiceNotification stamps the creation time and writes a case history
                // entry for a notification that is not yet persisted.
                SapServiceNotificationManager.SaveSapServiceNotification(sapServiceNotification);
                serviceLog.InfoFormat("Successfully created SAP Notification '{0}'", sapResponse.SapNotificationId);
            }
            else
            {
                string logMessage;
                // Messages are grouped by severity in the order info, warn, error, and each
                // group's heading is written only when that group has entries.
                if(sapResponse.ContainsMessages)
                {
                    StringBuilder sapResultMessageBuilder = new StringBuilder();
                    sapResultMessageBuilder.AppendLine("Sap Notification wasn't created with following messages:");
                    if(sapResponse.InfoMessages.Count > 0)
                    {
                        sapResultMessageBuilder.AppendLine("Info messages:");
                        AddLogMessages(sapResultMessageBuilder, sapResponse.InfoMessages);
                    }
                    if(sapResponse.WarnMessages.Count > 0)
                    {
                        sapResultMessageBuilder.AppendLine("Warn messages:");
                        AddLogMessages(sapResultMessageBuilder, sapResponse.WarnMessages);
                    }
                    if(sapResponse.ErrorMessages.Count > 0)
                    {
                        sapResultMessageBuilder.AppendLine("Error messages:");
                        AddLogMessages(sapResultMessageBuilder, sapResponse.ErrorMessages);
                    }
                    logMessage = sapResultMessageBuilder.ToString();
                }
                else
                {
                    logMessage = "Sap Notification wasn't created without any further informations.";
                }
                serviceLog.Error(logMessage);
            }
            return sapResponse;
        }

        /// <summary>
        /// Writes the rebuilt document into a string with no indentation, so the result is one line
        /// of XML.
        /// </summary>
        protected string GetXmlFromRequest(CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            XmlDocument document = CreateXmlFromRequest(_request);
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            document.WriteTo(writer);
            string xml = stringWriter.ToString();
            return xml;
        }

        /// <summary>
        /// Produces a ServiceRequest root with the simple fields first, then BuyerDocument,
        /// TextCollection, SalesAndServiceBusinessArea and PartyCollection. A null simple field
        /// becomes an empty element, for example SerialID null gives an empty SerialID element
        /// rather than an omitted one.
        /// </summary>
        private XmlDocument CreateXmlFromRequest(CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            XmlDocument document = new XmlDocument();
            XmlNode header = document.CreateXmlDeclaration("1.0", "UTF-8", null);
            document.AppendChild(header);
            // The root has to exist before the CreateSimpleNode calls that follow, because they
            // attach to the document only when DocumentElement is not null.
            document.AppendChild(document.CreateElement("ServiceRequest"));
            CreateSimpleNode("ServicePlantID", _request.ServiceRequest.ServicePlantID, document);
            CreateSimpleNode("ServiceWorkCentreID", _request.ServiceRequest.ServiceWorkCentreID, document);
            CreateSimpleNode("ServiceWorkCentrePlantID", _request.ServiceRequest.ServiceWorkCentrePlantID, document);
            CreateSimpleNode("ServicePlanningPlantID", _request.ServiceRequest.ServicePlanningPlantID, document);
            CreateSimpleNode("SerialID", _request.ServiceRequest.SerialID, document);
            CreateSimpleNode("MaterialInternalID", _request.ServiceRequest.MaterialInternalID, document);
            CreateSimpleNode("TypeCode", _request.ServiceRequest.TypeCode, document);
            CreateSimpleNode("Description", _request.ServiceRequest.Description.Value, "languageCode", _request.ServiceRequest.Description.languageCode, document);
            CreateBuyerNode(document, _request);
            CreateTextCollectionNode(document, _request);
            CreateBusinessAreaNode(document, _request);
            CreatePartyCollectionNode(document, _request);

            return document;
        }

        private void CreatePartyCollectionNode(XmlDocument _document, CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            // The container is created detached, filled with one Party element per array entry,
            // and attached to the root at the end. An empty Party array gives an empty
            // PartyCollection element.
            XmlNode node = CreateSimpleNode("PartyCollection", string.Empty, _document, false);
            foreach (CalsaVel.SapRequestService.SrvcReqERPCrteReq_s_V1Pty pty in _request.ServiceRequest.Party)
            {
                XmlNode partyNode = CreateSimpleNode("Party", string.Empty, _document, false);
                partyNode.AppendChild(CreateSimpleNode("PartyRoleCode", pty.PartyRoleCode, _document, false));
                partyNode.AppendChild(CreateSimpleNode("InternalID", pty.InternalID, _document, false));
                node.AppendChild(partyNode);
            }
            if(_document.DocumentElement != null)
            {
                _document.DocumentElement.AppendChild(node);
            }
        }

        private void CreateBusinessAreaNode(XmlDocument _document, CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            XmlNode node = CreateSimpleNode("SalesAndServiceBusinessArea", string.Empty, _document, false);
            XmlNode orgNode = CreateSimpleNode("SalesOrganisationID", _request.ServiceRequest.SalesAndServiceBusinessArea.SalesOrganisationID, _document, false);
            XmlNode channelNode = CreateSimpleNode("DistributionChannelCode", _request.ServiceRequest.SalesAndServiceBusinessArea.DistributionChannelCode, _document, false);
            XmlNode divisionNode = CreateSimpleNode("DivisionCode", _request.ServiceRequest.SalesAndServiceBusinessArea.DivisionCode, _document, false);
            node.AppendChild(orgNode);
            node.AppendChild(channelNode);
            node.AppendChild(divisionNode);
            if(_document.DocumentElement != null)
            {
                _document.DocumentElement.AppendChild(node);
            }
        }

        private void CreateTextCollectionNode(XmlDocument _document, CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            // Each Text element gets exactly one ContentText child, which is the shape
            // ParseTextCollection reads back through ChildNodes[0].
            XmlNode node = CreateSimpleNode("TextCollection", string.Empty, "actionCode", _request.ServiceRequest.TextCollection.actionCode, _document, false);
            foreach (CalsaVel.SapRequestService.NOSC_TextCollectionText text in _request.ServiceRequest.TextCollection.Text)
            {
                XmlNode textNode = CreateSimpleNode("Text", string.Empty, "actionCode", text.actionCode, _document, false);
                XmlNode contentTextNode = CreateSimpleNode("ContentText", text.ContentText.Value, "languageCode", text.ContentText.languageCode, _document, false);
                textNode.AppendChild(contentTextNode);
                node.AppendChild(textNode);
            }

            if(_document.DocumentElement != null)
            {
                _document.DocumentElement.AppendChild(node);
            }
        }

        private void CreateBuyerNode(XmlDocument _document, CalsaVel.SapRequestService.SrvcReqERPCrteReqMsg_s_V1 _request)
        {
            // This overload already appends the node to the root. The AppendChild below therefore
            // moves the existing node to the end of the root's children rather than adding a
            // second copy.
            XmlNode node = CreateSimpleNode("BuyerDocument", string.Empty, _document);
            node.AppendChild(CreateSimpleNode("BuyerDocumentID", _request.ServiceRequest.BuyerDocument.BuyerDocumentID, _document, false));
            node.AppendChild(CreateSimpleNode("BuyerDocumentIDDate", _request.ServiceRequest.BuyerDocument.BuyerDocumentIDDate, _document, false));
            if(_document.DocumentElement != null)
            {
                _document.DocumentElement.AppendChild(node);
            }
        }

        private XmlNode CreateSimpleNode(string _nodeName, object _nodeValue, XmlDocument _document)
        {
            return CreateSimpleNode(_nodeName, _nodeValue, null, null, _document, true);
        }

        private XmlNode CreateSimpleNode(string _nodeName, object _nodeValue, XmlDocument _document, bool _appendChild)
        {
            return CreateSimpleNode(_nodeName, _nodeValue, null, null, _document, _appendChild);
        }

        /// <summary>
        /// Appends the node to the root and discards the reference, for fields that need no
        /// children.
        /// </summary>
        private void CreateSimpleNode(string _nodeName, object _nodeValue, string _attributeName, object _attributeValue, XmlDocument _document)
        {
            CreateSimpleNode(_nodeName, _nodeValue, _attributeName, _attributeValue, _document, true);
        }

        /// <summary>
        /// A null value becomes empty text. An attribute is added only when a name is given, and a
        /// null attribute value becomes empty. The node is attached to the root only when asked to
        /// and a root exists, and it is returned in either case so callers can nest it.
        /// </summary>
        private XmlNode CreateSimpleNode(string _nodeName, object _nodeValue, string _attributeName, object _attributeValue, XmlDocument _document, bool _appendChild)
        {
            XmlNode node = _document.CreateElement(_nodeName);
            node.InnerText = string.Empty;
            if(_nodeValue != null)
            {
                node.InnerText = _nodeValue.ToString();
            }
            
            if(!string.IsNullOrEmpty(_attributeName))
            {
                XmlAttribute attribute = _document.CreateAttribute(_attributeName);
                attribute.Value = string.Empty;
                if(_attributeValue != null)
                {
                    attribute.Value = _attributeValue.ToString();
                }
                node.Attributes.Append(attribute);
            }
            if(_appendChild && _document.DocumentElement != null)
            {
                _document.DocumentElement.AppendChild(node);
            }
            return node;
        }

        /// <summary>
        /// The array is sized by the number of child nodes, and every child becomes a party without
        /// its element name being checked. Two Party children give an array of two, and a child
        /// with neither known grandchild gives a party whose fields are null.
        /// </summary>
        private SapRequestService.SrvcReqERPCrteReq_s_V1Pty[] ParsePartyCollection(XmlNode _node)
        {
            SapRequestService.SrvcReqERPCrteReq_s_V1Pty[] partyCollection = new SapRequestService.SrvcReqERPCrteReq_s_V1Pty[_node.ChildNodes.Count];
            for (int i = 0; i < _node.ChildNodes.Count; ++i)
            {
                XmlNode partyNode = _node.ChildNodes[i];
                SapRequestService.SrvcReqERPCrteReq_s_V1Pty party = new SapRequestService.SrvcReqERPCrteReq_s_V1Pty();
                foreach (XmlNode node in partyNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "PartyRoleCode":
                            party.PartyRoleCode = node.InnerText;
                            break;
                        case "InternalID":
                            party.InternalID = node.InnerText;
                            break;
                    }
                }
                partyCollection[i] = party;
            }
            return partyCollection;
        }

        /// <summary>
        /// Every child counts as a text entry, and each one's first child is read as the
        /// ContentText holding the value and its language code.
        /// </summary>
        private SapRequestService.NOSC_TextCollection ParseTextCollection(XmlNode _node)
        {
            SapRequestService.NOSC_TextCollection softwareTypeCollection = new SapRequestService.NOSC_TextCollection();
            softwareTypeCollection.actionCode = GetAttributeValue(_node, "actionCode");
            softwareTypeCollection.Text = new SapRequestService.NOSC_TextCollectionText[_node.ChildNodes.Count];
            for (int i = 0; i < _node.ChildNodes.Count; ++i)
            {
                XmlNode textNode = _node.ChildNodes[i];
                SapRequestService.NOSC_TextCollectionText text = new SapRequestService.NOSC_TextCollectionText();
                text.actionCode = GetAttributeValue(textNode, "actionCode");
                text.ContentText = new SapRequestService.Text();
                text.ContentText.Value = textNode.ChildNodes[0].InnerText;
                // languageCode is read from the ContentText child, the layout that
                // CreateTextCollectionNode writes.
                text.ContentText.languageCode = GetAttributeValue(textNode.ChildNodes[0], "languageCode");
                softwareTypeCollection.Text[i] = text;
            }
            return softwareTypeCollection;
        }

        private SapRequestService.SrvcReqERPCrteReq_s_V1SlsSrvcBusArea ParseSalesAndServiceBusinessArea(XmlNode _node)
        {
            SapRequestService.SrvcReqERPCrteReq_s_V1SlsSrvcBusArea salesAndServiceBusinessArea = new SapRequestService.SrvcReqERPCrteReq_s_V1SlsSrvcBusArea();
            foreach (XmlNode node in _node.ChildNodes)
            {
                switch (node.Name)
                {
                    case "SalesOrganisationID":
                        salesAndServiceBusinessArea.SalesOrganisationID = node.InnerText;
                        break;
                    case "DistributionChannelCode":
                        salesAndServiceBusinessArea.DistributionChannelCode = node.InnerText;
                        break;
                    case "DivisionCode":
                        salesAndServiceBusinessArea.DivisionCode = node.InnerText;
                        break;
                }
            }
            return salesAndServiceBusinessArea;
        }

        /// <summary>
        /// An empty date element is replaced by today's local date. A value DateTime.TryParse
        /// accepts under the current culture is rewritten as yyyy-MM-dd, and an unparsable value
        /// leaves the date null.
        /// </summary>
        private SapRequestService.SrvcReqERPCrteReq_s_V1BuyrDoc ParseBuyerDocument(XmlNode _node)
        {
            SapRequestService.SrvcReqERPCrteReq_s_V1BuyrDoc buyerDocument = new SapRequestService.SrvcReqERPCrteReq_s_V1BuyrDoc();
            DateTime buyerDocumentIDDate;
            foreach (XmlNode node in _node.ChildNodes)
            {
                switch (node.Name)
                {
                    case "BuyerDocumentID":
                        buyerDocument.BuyerDocumentID = node.InnerText;
                        break;
                    case "BuyerDocumentIDDate":
                        if(!string.IsNullOrEmpty(node.InnerText))
                        {
                            if(DateTime.TryParse(node.InnerText, out buyerDocumentIDDate))
                            {
                                buyerDocument.BuyerDocumentIDDate = buyerDocumentIDDate.ToString("yyyy-MM-dd");
                            }
                        }
                        else
                        {
                            buyerDocument.BuyerDocumentIDDate = DateTime.Now.ToString("yyyy-MM-dd");
                        }

                        break;
                }
            }
            return buyerDocument;
        }

        /// <summary>
        /// A missing attribute yields an empty string, so callers never receive null from this
        /// method.
        /// </summary>
        private string GetAttributeValue(XmlNode _node, string _attributeKey)
        {
            if (_node.Attributes[_attributeKey] != null)
            {
                return _node.Attributes[_attributeKey].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes one line per message in the form "- key: 'message'". For example, a key E1 with
        /// two messages gives two lines that both start with "- E1:".
        /// </summary>
        private void AddLogMessages(StringBuilder _builder, Dictionary<string, List<string>> _messageCollection)
        {
            foreach (string key in _messageCollection.Keys)
            {
                foreach (string message in _messageCollection[key])
                {
                    _builder.AppendLine(string.Format("- {0}: '{1}'", key, message));
                }
            }   
        }
        #endregion Web service handling
    }
}
