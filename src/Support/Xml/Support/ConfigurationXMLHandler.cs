/*
 * Turns a stored GUI configuration's XML into a parsed object: a DynamicEditConfiguration for the
 * Edit schema type or a DynamicDisplayConfiguration for Display. LoadDocument loads the XML with
 * no resolver and checks that the root element's namespace matches the schema type. It then
 * validates the document against an XSD read from an embedded assembly resource;
 * ValidationEventHandler throws on errors and only logs warnings. The Build methods walk the
 * validated tree and copy element names, attributes and child text into the model classes. A
 * second overload only reports which of the two schema types a stream's root namespace belongs to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using CalsaVel.Domain;
using CalsaVel.Support.DynamicGUI.Schema;
using log4net;
using Spring.Context;

namespace CalsaVel.Support.Xml.Support
{
    public class ConfigurationXMLHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (ConfigurationXMLHandler));
        /// <summary>
        /// Gets or sets the GenericXmlParser.
        /// </summary>
        /// <value>The GenericXmlParser.</value>
        public GenericXmlParser GenericXmlParser { private get; set; }

        /// <summary>
        /// Gets the parsed dynamic configuration.
        /// </summary>
        /// <param name="_configuration">The _configuration.</param>
        /// <returns></returns>
        public virtual DynamicConfigurationBaseObject GetParsedDynamicConfiguration(DynamicGUIConfiguration _configuration)
        {
            DynamicConfigurationBaseObject retVal;
            // Null or empty XML is refused before any parsing. The schema type comparison is
            // case-sensitive, and any type other than Edit or Display ends in
            // NotSupportedException.
            if (!string.IsNullOrEmpty(_configuration.XmlConfiguration))
            {
                // Loading and validation come first, so the Build methods below only ever see a
                // document whose root namespace matched and that passed the schema check.
                XmlDocument document = LoadDocument(_configuration);
                if (_configuration.DynamicGUIType.SchemaType.Equals("Edit"))
                {
                    retVal = BuildEditTemplateConstruct(document);
                }
                else if (_configuration.DynamicGUIType.SchemaType.Equals("Display"))
                {
                    retVal = BuildDisplayTemplateConstruct(document);
                }
                else
                {
                    throw new NotSupportedException("Schema Type: " + _configuration.DynamicGUIType.SchemaType + "not supported");
                }
            }
            else
            {
                throw new XmlException("XML String is empty");
            }
            return retVal;
        }

        /// <summary>
        /// Will parse the stream for the schema type.
        /// </summary>
        /// <param name="_stream"></param>
        /// <param name="_document">XmlDocument to use.</param>
        /// <returns>The schema type name.</returns>
        public string GetParsedDynamicConfiguration(Stream _stream, XmlDocument _document)
        {
            try
            {
                // Clearing the resolver stops Load from fetching external DTDs or entities named
                // in the stream.
                _document.XmlResolver = null;
                _document.Load(_stream);
                // Display is tested before Edit, and the first namespace that matches decides the
                // returned type name.
                if (CheckIfXmlNameSpaceIsCorrect(_document.DocumentElement, "Display"))
                {
                    return "Display";
                }
                else if (CheckIfXmlNameSpaceIsCorrect(_document.DocumentElement, "Edit"))
                {
                    return "Edit";
                }
            }
            catch (Exception)
            {
                // Any failure in the try, malformed XML included, is rethrown as a plain
                // XmlException with no inner exception attached.
                throw new XmlException("Invalid XML document.");
            }

            // Reached when the XML loads but its root namespace matches neither type; this throw
            // is outside the try, so it stays an XmlSchemaException.
            throw new XmlSchemaException("No Schema declaration found! Document is Invalid!");
        }

        private bool CheckIfXmlNameSpaceIsCorrect(XmlElement _element, string _type)
        {
            bool retVal = false;
            // The element's trimmed namespace must equal the expected one exactly. A null element,
            // an empty namespace or an unknown type (which gets an empty expected namespace) all
            // give false.
            if (_element != null && !string.IsNullOrEmpty(_element.NamespaceURI) && (_element.NamespaceURI.Trim().Equals(GetXmlNameSpace(_type))))
            {
                retVal = true;
            }
            return retVal;
        }



        /// <summary>
        /// Gets the Schema as Path to an xsd inside of an assembly.
        /// </summary>
        /// <param name="_schemaType"></param>
        /// <returns></returns>
        private string GetSchemaPath(string _schemaType)
        {
            // Maps a schema type to the name of its embedded XSD resource; an unknown type gives
            // an empty string.
            string retVal = string.Empty;

            switch (_schemaType)
            {
                case "Display":
                    retVal = "CalsaVel.Support.DynamicGUI.Schema.DisplaySchema.xsd";
                    break;
                case "Edit":
                    retVal = "CalsaVel.Support.DynamicGUI.Schema.EditSchema.xsd";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Gets the XML namespace of the given schema type.
        /// </summary>
        /// <param name="_schemaType"></param>
        /// <returns></returns>
        private string GetXmlNameSpace(string _schemaType)
        {
            // An unknown type gives an empty string, which no non-empty namespace can equal.
            string retVal = string.Empty;

            switch (_schemaType)
            {
                case "Display":
                    retVal = "http://CalsaVel/DisplaySchema.xsd";
                    break;
                case "Edit":
                    retVal = "http://CalsaVel/EditSchema.xsd";
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Gets the XMLSchema
        /// </summary>
        /// <param name="_schemaType"></param>
        /// <returns></returns>
        private XmlSchema GetXmlSchema(string _schemaType)
        {
            XmlSchema xmlSchema = null;
            Stream stream = null;
            string schemaPath = GetSchemaPath(_schemaType);
            string schemaNamespace = GetXmlNameSpace(_schemaType);
            try
            {
                // When no resource of that name exists the stream is null, nothing is read, and
                // the method returns null.
                stream = GetType().Assembly.GetManifestResourceStream(schemaPath);

                if (stream != null)
                {
                    // The target namespace is overwritten from the schema type whatever the XSD
                    // declares, so the schema lines up with the namespace the document check
                    // requires.
                    xmlSchema = XmlSchema.Read(stream, ValidationEventHandler);
                    xmlSchema.TargetNamespace = schemaNamespace;
                }
            }
            catch (Exception)
            {
                // Read failures, including errors thrown by ValidationEventHandler, are logged and
                // swallowed; the method then returns null.
                log.Error("Could not load XSD Schema from Assembly: " + schemaPath);
            }
            finally
            {
                if (stream != null)
                {
                    // The resource stream is closed whether reading succeeded or not.
                    stream.Close();
                }
            }
            return xmlSchema;
        }

        /// <summary>
        /// Loads the XML of the given configuration and validates it against its schema.
        /// </summary>
        /// <param name="_configuration"></param>
        /// <returns></returns>
        private XmlDocument LoadDocument(DynamicGUIConfiguration _configuration)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, LoadXml won't fetch external DTDs or entities.
            document.XmlResolver = null;

            XmlSchema xmlSchema = GetXmlSchema(_configuration.DynamicGUIType.SchemaType);
            // The schema has to be in the document's schema set before Validate is called, because
            // Validate checks against that set.
            document.Schemas.Add(xmlSchema);

            //load document and check if name space is correct
            document.LoadXml(_configuration.XmlConfiguration);
            // The namespace is checked right after loading, so a document written for the other
            // schema type is refused here, before validation.
            if (!CheckIfXmlNameSpaceIsCorrect(document.DocumentElement, _configuration.DynamicGUIType.SchemaType))
            {
                throw new XmlSchemaException("No Schema declaration found! Document is Invalid!");
            }

            // Validate reports problems to ValidationEventHandler, which throws on errors;
            // reaching the return means the document is valid or produced warnings only.
            document.Validate(ValidationEventHandler);

            return document;
        }


        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // An error is logged and rethrown as XmlSchemaException, which stops schema reading or
            // document validation. A warning is only logged and processing goes on.
            switch ( e.Severity )
            {
                case XmlSeverityType.Error:
                    log.Error(string.Format("Error while parsing dynamic master data xml: {0}", e.Message), e.Exception);
                    throw new XmlSchemaException(e.Message, e.Exception);

                case XmlSeverityType.Warning:
                    log.Warn(string.Format("warning in dynamic master data xml {0}", e.Message), e.Exception);
                    break;
            }
        }

        /// <summary>
        /// Parses the DisplayConfiguration to an mandator-specific which can be used by the services.
        /// </summary>
        /// <param name="_document"></param>
        private DynamicDisplayConfiguration BuildDisplayTemplateConstruct(XmlDocument _document)
        {
            DynamicDisplayConfiguration retVal = new DynamicDisplayConfiguration();

            // Only direct children of the root named Area are read. Their type attribute picks the
            // property to fill, and other type values are ignored. If an area type repeats, the
            // later node overwrites the earlier one.
            if (_document.DocumentElement != null && _document.DocumentElement.HasChildNodes)
            {
                foreach (XmlNode node in _document.DocumentElement.ChildNodes)
                {
                    if (node.Name.Equals(DisplaySchemaNodeAndAttributeNames.AREANODE))
                    {
                        switch (node.Attributes[DisplaySchemaNodeAndAttributeNames.AREANODE_ATTRIBUTE_TYPE].Value)
                        {
                            case DisplaySchemaNodeAndAttributeNames.AREANODE_TYPE_DISPLAY:
                                retVal.Display = ParseDisplayAreaNode(node);
                                break;
                            case DisplaySchemaNodeAndAttributeNames.AREANODE_TYPE_TOOLTIP:
                                retVal.Tooltip = ParseDisplayAreaNode(node);
                                break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Parses the DisplayConfiguration of an specific area
        /// </summary>
        /// <param name="_node"></param>
        /// <returns></returns>
        private InfoArea ParseDisplayAreaNode(XmlNode _node)
        {
            // Keeps the area's own markup, trimmed, with every xmlns declaration of the display
            // namespace removed from the text, so the stored content carries no namespace
            // attribute.
            return new InfoArea
            {
                Content = _node.OuterXml.
                    Replace("xmlns=\"" + GetXmlNameSpace("Display") + "\"", string.Empty).Trim()
            };
        }

        /// <summary>
        /// Parses the EditConfiguration to an mandator-specific which can be used by the services.
        /// </summary>
        /// <param name="_document"></param>
        private DynamicEditConfiguration BuildEditTemplateConstruct(XmlDocument _document)
        {
            DynamicEditConfiguration retVal = new DynamicEditConfiguration();

            XmlNode rootNode = _document.DocumentElement;
            // If the customizeLayout attribute is missing, the indexer returns null and reading
            // Value throws. Convert.ToBoolean accepts only true or false, in any letter case;
            // other text such as 1 throws FormatException.
            retVal.CustomizeLayout =
                Convert.ToBoolean(
                    rootNode.Attributes[
                        EditSchemaNodeAndAttributeNames.ROOTNODE_ATTRIBUTE_CUSTOMIZELAYOUT].Value);

            IList<AreaEdit> areas = new List<AreaEdit>();

            // Walks the root's direct children in document order, so Areas keep the XML order;
            // children that aren't Area, such as the custom attribute area node, are skipped.
            for (XmlNode child = rootNode.FirstChild; child != null; child = child.NextSibling )
            {
                if (child.Name.Equals(EditSchemaNodeAndAttributeNames.AREANODE))
                {
                    areas.Add(ParseEditSchemaAreaNode(child));
                }
            }

            retVal.Areas = areas;

            // When the NotSortedCustomAttributeArea child is missing the helper returns null, and
            // Convert.ToBoolean of a null object gives false, so the area is hidden by default.
            retVal.NotSortedCustomAttributeAreaVisible =
                Convert.ToBoolean(GetAttributeFromChildNode(rootNode,
                                                              EditSchemaNodeAndAttributeNames.NOTSORTEDCUSTOMATTRIBUTEAREA,
                                                              EditSchemaNodeAndAttributeNames.NOTSORTEDCUSTOMATTRIBUTEAREA_ATTRIBUTE_VISIBLE)); 

            return retVal;
        }

        private AreaEdit ParseEditSchemaAreaNode(XmlNode _node)
        {
            AreaEdit retVal = new AreaEdit();

            // The area's id attribute becomes its Type; a missing id makes reading Value throw
            // NullReferenceException.
            retVal.Type = GetAttributeValueFromNode(_node,
                                                  EditSchemaNodeAndAttributeNames.
                                                      AREANODE_ATTRIBUTE_ID).ToString();

            List<Field> fields = new List<Field>();
            // Fields and placeholders keep document order, and all other children are ignored.
            for (XmlNode child = _node.FirstChild; child != null; child = child.NextSibling)
            {
                if (child.Name.Equals(EditSchemaNodeAndAttributeNames.FIELDNODE))
                {
                    fields.Add(ParseFieldNode(child));
                }
                else if (child.Name.Equals(EditSchemaNodeAndAttributeNames.PLACEHOLDER))
                {
                    // A Placeholder element becomes a Field with only Type set, so Visible,
                    // Mandantory and Readonly stay false and the strings stay null.
                    Field field = new Field();
                    field.Type = FieldType.PlaceHolder;
                    fields.Add(field);
                }
            }
            retVal.Fields = fields;
            return retVal;
        }

        private Field ParseFieldNode(XmlNode _node)
        {
            Field retVal = new Field();
            // The type code md, ca or ph maps to a field type; any other code throws
            // NotSupportedException from the wrapper.
            retVal.Type = WrapStringToFieldType(GetAttributeValueFromNode(_node,
                                                   EditSchemaNodeAndAttributeNames.FIELDNODE_ATTRIBUTE_TYPE).ToString());
            // The visible attribute must be present and read as true or false. Unlike Mandatory
            // and Readonly below, a bad value here throws instead of falling back.
            retVal.Visible =
                Convert.ToBoolean(GetAttributeValueFromNode(_node,
                                                              EditSchemaNodeAndAttributeNames.
                                                                  FIELDNODE_ATTRIBUTE_VISIBLE));

            // Matches known child elements by exact, case-sensitive name. Unknown children are
            // ignored, and a child that appears twice overwrites the earlier value.
            for (XmlNode child = _node.FirstChild; child != null; child = child.NextSibling)
            {
                if (CheckNodeName(child, EditSchemaNodeAndAttributeNames.TARGET))
                {
                    retVal.Target = GetNodeValue(child);
                }
                else if (CheckNodeName(child, EditSchemaNodeAndAttributeNames.MANDATORY))
                {
                    // Text that isn't true or false after trimming falls back to false instead of
                    // failing the whole parse.
                    try
                    {
                        retVal.Mandantory = Convert.ToBoolean(GetNodeValue(child));
                    }
                    catch(FormatException)
                    {
                        retVal.Mandantory = false;
                    }
                }
                else if (CheckNodeName(child, EditSchemaNodeAndAttributeNames.READONLY))
                {
                    try
                    {
                        retVal.Readonly = Convert.ToBoolean(GetNodeValue(child));
                    }
                    catch (FormatException)
                    {
                        retVal.Readonly = false;
                    }
                }
                else if (CheckNodeName(child, EditSchemaNodeAndAttributeNames.EDITRIGHT))
                {
                    retVal.EditRight = GetNodeValue(child);
                }
                else if (CheckNodeName(child, EditSchemaNodeAndAttributeNames.VISIBILITYRIGHT))
                {
                    retVal.VisibilityRight = GetNodeValue(child);
                }
            }
            return retVal;
        }

        private string GetNodeValue(XmlNode _node)
        {
            // Trimming keeps the whitespace and line breaks around an element's text out of the
            // parsed values.
            return _node.InnerText.Trim();
        }

        private bool CheckNodeName(XmlNode _node, string _name)
        {
            return _node.Name.Equals(_name);
        }

        /// <summary>
        /// Simple wrapper to get rid of one long if/else construct.
        /// </summary>
        /// <param name="_fieldTypeValue"></param>
        /// <returns></returns>
        private FieldType WrapStringToFieldType(string _fieldTypeValue)
        {
            // Matches the code exactly, so MD or a code with surrounding spaces isn't recognised.
            switch (_fieldTypeValue)
            {
                case "md":
                    return FieldType.MasterData;
                case "ca":
                    return FieldType.CustomAttribute;
                case "ph":
                    return FieldType.PlaceHolder;
                default:
                    throw new NotSupportedException("Not Supported FieldType: " +
                                                        _fieldTypeValue);
            }


        }

        /// <summary>
        /// Gets the value of the given attribute.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="_attributeName"></param>
        /// <returns></returns>
        private object GetAttributeValueFromNode(XmlNode node, string _attributeName)
        {
            // Returns the raw attribute string; a missing attribute makes the indexer return null,
            // and reading Value then throws NullReferenceException.
            return node.Attributes[_attributeName].Value;
        }

        /// <summary>
        /// Gets the value of an child nodes specific attribute.
        /// </summary>
        /// <param name="_node"></param>
        /// <param name="_childNodeName"></param>
        /// <param name="_attributeName"></param>
        /// <returns></returns>
        private object GetAttributeFromChildNode(XmlNode _node, string _childNodeName, string _attributeName)
        {
            // Returns null when the node is null, the child name is empty, or there is no child
            // element with that name; the node's indexer takes the first child element of that
            // name.
            object retVal = null;
            if (_node != null)
            {
                // The child's attribute is read through GetAttributeValueFromNode, so a child that
                // lacks the attribute throws instead of returning null.
                if (!string.IsNullOrEmpty(_childNodeName) && _node[_childNodeName] != null)
                {
                    retVal = GetAttributeValueFromNode(_node[_childNodeName], _attributeName);
                }
            }
            return retVal;
        }


    }
}
