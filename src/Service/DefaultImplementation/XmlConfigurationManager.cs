/*
 * Manages XML configurations stored through IXmlConfigurationDAO and checks uploaded XML before it
 * is stored. Lists are scoped to the current user's role mandator, widened when the principal
 * holds "InterfaceConfiguration.ShowAllMandators". GetCorrectXmlConfigurationByType picks the
 * single configuration for the current mandator. ValidateConfiguration loads the upload with
 * external resolution off and accepts only two known root namespaces. It then validates a
 * re-serialized copy against an XSD read from the assembly's embedded resources.
 * ValidationEventHandler turns schema errors into exceptions and only logs warnings.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation {
    public class XmlConfigurationManager : IXmlConfigurationManager {
        private static readonly ILog log = LogManager.GetLogger(typeof (XmlConfigurationManager));

        public IXmlConfigurationDAO XmlConfigurationDAO {private get; set;}
        public IUserContextManager UserContextManager { private get; set; }

        public XmlConfiguration GetXmlConfigurationById(long _id) {
            var conf = XmlConfigurationDAO.LoadXmlConfigurationById(_id);
            return conf;
        }

        public void SaveXmlConfiguration(XmlConfiguration _configuration) {
            XmlConfigurationDAO.SaveXmlConfiguration(_configuration);
        }

        public System.Data.DataTable GetXmlConfigurations(string _area, XmlConfigurationType _type, string _sortExpression, SortDirection _sortDirection) {
            var currentMandator = UserContextManager.CurrentUser.currentRole.mandator;
            // The role check yields the allMandators flag, which the DAO receives alongside the
            // current mandator to decide how widely to list.
            var allMandators = UserContextManager.CurrentPrincipal.IsInRole("InterfaceConfiguration.ShowAllMandators");
            // Any direction other than Descending maps to "ASC".
            var sortDirectionString = "ASC";
            if (_sortDirection.Equals(SortDirection.Descending)) {
                sortDirectionString = "DESC";
            }

            var result = XmlConfigurationDAO.LoadXmlConfigurations(_area, _type, currentMandator, allMandators, _sortExpression, sortDirectionString);
            return result;
        }

        public System.Data.DataTable GetXmlConfigurationByIdAndWrapIntoDataTable(long _id) {
            return XmlConfigurationDAO.LoadByIdAndWrapIntoDataTable(_id);
        }

        public System.Collections.Generic.IList<XmlConfiguration> GetXmlConfigurationByType(string _type) {
            var currentMandator = UserContextManager.CurrentUser.currentRole.mandator;
            var allMandators = UserContextManager.CurrentPrincipal.IsInRole("InterfaceConfiguration.ShowAllMandators");

            var result = XmlConfigurationDAO.LoadXmlConfigurationByType(_type, currentMandator, allMandators);
            return result;

        }

        public void DeleteById(long _configID) {
            XmlConfigurationDAO.DeleteById(_configID);
        }

        public XmlConfiguration GetCorrectXmlConfigurationByType(string _configType) {
            // Always queries with allMandators false, regardless of the caller's roles.
            var result = XmlConfigurationDAO.LoadXmlConfigurationByType(_configType, UserContextManager.CurrentUser.currentRole.mandator, false);

            XmlConfiguration currentConfiguration = null;
            if (result != null) {
                // A single result is returned without comparing its mandator. With several, the
                // first whose Mandator id equals the current role's mandator id wins, or null if
                // none matches. An empty list also yields null, while a null result throws.
                if (result.Count == 1) {
                    currentConfiguration = result[0];
                } else if (result.Count > 1) {
                    var correctConfigurations = result.Where(result1 => result1.Mandator != null && result1.Mandator.Id == UserContextManager.CurrentUser.currentRole.mandator.Id);
                    currentConfiguration = correctConfigurations.FirstOrDefault();
                }
            }
            else {
                throw new Exception("No configurations in DB for Config Type: " + _configType);
            }

            return currentConfiguration;
        }

        public string ValidateConfiguration(Stream _fileContent, XmlDocument _document) {
            // With XmlResolver set to null, the document resolves no external entities or DTDs
            // while loading.
            _document.XmlResolver = null;
            try {
                _document.Load(_fileContent);
            } catch (Exception) {
                // Every load failure becomes the same XmlException, and the original exception is
                // not passed on.
                throw new XmlException("Invalid XML document.");
            }
            // The namespace is checked first, so a document with an unknown or missing namespace
            // fails with XmlSchemaException before any schema is loaded.
            var usedSchemeType = this.ValidateXmlNameSpace(_document.DocumentElement);

            var stringWriter = new StringWriter();
            var xmlTextWriter = new XmlTextWriter(stringWriter);

            // The loaded document is written to a string and reloaded into a second document that
            // carries the schema. Validate then checks that copy, and any error surfaces as the
            // exception thrown by ValidationEventHandler.
            _document.WriteTo(xmlTextWriter);

            var validationDocument = new XmlDocument();
            validationDocument.XmlResolver = null;

            var schema = this.GetXmlSchema(_document.DocumentElement);
            validationDocument.Schemas.Add(schema);
            validationDocument.LoadXml(stringWriter.ToString());
            validationDocument.Validate(ValidationEventHandler);

            // On success, returns the accepted namespace URI as the scheme type.
            return usedSchemeType;
        }

        public bool CheckIfConfigurationAlreadyExists(XmlConfiguration _configuration) {
            var result = XmlConfigurationDAO.CheckIfConfigurationAlreadyExists(_configuration);
            return result;
        }

        public void UpdateExistingConfiguration(XmlConfiguration _newConfiguration) {
            // Looks up the stored configuration by the new one's type and mandator and copies only
            // Name, Description and Configuration onto it. All other fields of _newConfiguration
            // are ignored.
            var existingConf = XmlConfigurationDAO.LoadXmlConfigurationByTypeAndMandator(_newConfiguration.XmlConfigurationType, _newConfiguration.Mandator);
            existingConf.Name = _newConfiguration.Name;
            existingConf.Description = _newConfiguration.Description;
            existingConf.Configuration = _newConfiguration.Configuration;
            this.SaveXmlConfiguration(existingConf);
        }
        
            /// <summary>
            /// Maps a root namespace URI to the name of an embedded XSD resource. Any other URI
            /// gives an empty string.
            /// </summary>
            private string GetSchemaPath(string _schemaType) {
                var filePath = string.Empty;
                switch (_schemaType) {
                    case "http://CalsaVel/SapValueListConfigurationSchema.xsd":
                        filePath = "CalsaVel.Support.XmlConfiguration.Schema.SapValueListConfigurationSchema.xsd";
                        break;
                    case "http://CalsaVel/SapServiceRequestSchema.xsd":
                        filePath = "CalsaVel.Support.XmlConfiguration.Schema.SapServiceRequestSchema.xsd";
                        break;
                }
                return filePath;

        }

            /// <summary>
            /// Reads the XSD from the manifest resource named by GetSchemaPath and sets its
            /// TargetNamespace to the document's namespace. A missing resource or a read failure
            /// leaves the result null; the failure is logged, and the stream is closed in finally.
            /// </summary>
            private XmlSchema GetXmlSchema(XmlElement _documentElement) {
                XmlSchema schema = null;
                Stream reader = null;
                var schemaPath = this.GetSchemaPath(_documentElement.NamespaceURI);
                var schemaType = _documentElement.NamespaceURI;
                try {

                    reader = this.GetType().Assembly.GetManifestResourceStream(schemaPath);
                    if (reader != null) {
                        schema = XmlSchema.Read(reader, ValidationEventHandler);
                        schema.TargetNamespace = schemaType;
                    }
                } catch (Exception) {
                    log.Error("Could not load XSD Schema from Assembly: " + schemaPath);
                } finally {
                    // close the Stream
                    if (reader != null) {
                        reader.Close();
                    }
                }
                return schema;
            }

            private string ValidateXmlNameSpace(XmlElement _element) {
                if (_element != null && !string.IsNullOrEmpty(_element.NamespaceURI)) {
                    // The namespace is trimmed before matching. A null element, an empty namespace
                    // or any other URI ends in XmlSchemaException.
                    switch (_element.NamespaceURI.Trim()) {
                        case "http://CalsaVel/SapValueListConfigurationSchema.xsd":
                            return "http://CalsaVel/SapValueListConfigurationSchema.xsd";
                        case "http://CalsaVel/SapServiceRequestSchema.xsd":
                            return "http://CalsaVel/SapServiceRequestSchema.xsd";
                    }
                }
                throw new XmlSchemaException("No Schema declaration found! Document is Invalid!");
            }

            //display any warnings or errors
            private void ValidationEventHandler(object sender, ValidationEventArgs e) {
                // An error is logged and rethrown as XmlSchemaValidationException, aborting the
                // schema read or validation in progress. A warning is only logged and processing
                // continues.
                switch (e.Severity) {
                    case XmlSeverityType.Error:
                        log.Error(String.Format("Error while parsing xml configuration file: {0}", e.Message), e.Exception);
                        throw new XmlSchemaValidationException(e.Message, e.Exception);
                    case XmlSeverityType.Warning:
                        log.Warn(String.Format("warning in dynamic master data xml {0}", e.Message), e.Exception);
                        break;
                }
            }
        }
}
