/*
 * Looks up value lists in the XML configuration of type "SAP_VALUELIST_CONFIGURATION" and turns
 * the matching child elements of its root into SapValueList objects. Both public methods load and
 * parse the configuration text anew on each call. They keep only root children whose element name
 * equals the node name XmlClass reports for SapValueList. Each kept element's children go to the
 * injected GenericXmlParser. Both injected properties must be set before any call, and both
 * methods return null rather than an empty result when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support.Xml;
using CalsaVel.Support.Xml.Support;
using CalsaVel;
using CalsaVel.Support;
using CalsaVel.Data;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	public class SapValueListManager : ISapValueListManager
	{
		public IXmlConfigurationManager XmlConfigurationManager { private get; set; }

		public GenericXmlParser GenericXmlParser { private get; set; }

		public SapValueList GetParsedValueListBySalesOrganisation(string _salesOrganisationId)
	{
        SapValueList valueList = null;

		XmlConfiguration xmlConfiguration = this.XmlConfigurationManager.GetCorrectXmlConfigurationByType("SAP_VALUELIST_CONFIGURATION");

		XmlDocument xmlDocument = new XmlDocument ();
		// LoadXml throws XmlException if the configuration text is not well-formed XML; the
		// exception is not caught here.
		xmlDocument.LoadXml (xmlConfiguration.Configuration);

		if (xmlDocument.DocumentElement != null) {

			IEnumerable<XmlNode> xmlNode = xmlDocument.DocumentElement.ChildNodes.Cast<XmlNode>();

			XmlClass xmlValueClass = XmlClass.GetXmlClass(typeof(SapValueList));
			// A node matches only if its first child has non-empty inner text equal to the sales
			// organisation id, compared exactly; for example, a first child reading "1000" matches
			// "1000" but not "01000".
			IEnumerable<XmlNode> qNodes = xmlNode.Where(
                delegate(XmlNode nodes) { 
                    return nodes.Name.Equals(xmlValueClass.XmlNodeName) 
                        && nodes.FirstChild != null
                        && !string.IsNullOrEmpty(nodes.FirstChild.InnerText)
                        && nodes.FirstChild.InnerText.Equals(_salesOrganisationId); } );

            // Only the first matching element is parsed, and later elements with the same id are
            // ignored; with no match, valueList stays null.
            if (qNodes.Count() > 0) {
                valueList =
                    (SapValueList) GenericXmlParser.ParseXml(qNodes.FirstOrDefault().ChildNodes, typeof (SapValueList));
            }
		}

	    return valueList;
	}

	    public SapValueList[] GetAllParsedValueLists()
        {
            SapValueList[] valueList = null;

            XmlConfiguration xmlConfiguration = this.XmlConfigurationManager.GetCorrectXmlConfigurationByType("SAP_VALUELIST_CONFIGURATION");

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xmlConfiguration.Configuration);

            if (xmlDocument.DocumentElement != null)
            {
                IEnumerable<XmlNode> xmlNode = xmlDocument.DocumentElement.ChildNodes.Cast<XmlNode>();

                XmlClass xmlValueClass = XmlClass.GetXmlClass(typeof(SapValueList));
                IEnumerable<XmlNode> qNodes = xmlNode.Where(
                    delegate(XmlNode nodes)
                    {
                        // Unlike the lookup by sales organisation, every element with the
                        // value-list node name is taken, whatever its first child holds.
                        return nodes.Name.Equals(xmlValueClass.XmlNodeName);
                    });

                if (qNodes.Count() > 0)
                {
                    var qNodesEnum = qNodes.GetEnumerator();
                    var parsedValueLists = new ArrayList();

                    while (qNodesEnum.MoveNext())
                    {
                        parsedValueLists.Add(GenericXmlParser.ParseXml(
                            qNodesEnum.Current.ChildNodes, 
                            typeof (SapValueList)
                            ));
                    }

                    // OfType drops any parse result that is null or not a SapValueList, so the
                    // array can be shorter than the number of matched elements.
                    valueList = parsedValueLists.OfType<SapValueList>().ToArray(); 
                }
            }

            return valueList;
        }
	}
}
