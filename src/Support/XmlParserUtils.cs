using System;
using System.Xml;
using System.Globalization;

namespace CalsaVel.Support
{
    /// <summary>
    /// Utility class for signle-type constants and methods that are used in all xml parsers.
    /// XML structure of xml-def custom attribute group and filter template:
    /// 
    /// <customAttributeGroup id="112" name="CAG name">
    /// 	<settings type="lucene" isDefault="false" showFilterNameInSimpleSearch="false">
    /// 	     <query useStopWord="false">Query string with place for parameter: #param#</query>
    /// 		<sortCommand default="createdBy=Asc">Sort command string with replacements</sortCommand>
    /// 		<sortCommands limit="4">
    /// 		    <sortCommand name="CommandName1">Column1=Asc, Column2=desc</sortCommand>
    /// 		    <sortCommand name="CommandName2">Column1=Asc, Column2=desc</sortCommand>
    /// 		    <sortCommand name="CommandName3">ColumnX=Asc, ColumnY=desc</sortCommand>
    /// 		    <sortCommand name="CommandName4">ColumnX=Asc, ColumnY=desc</sortCommand>
    /// 		</sortCommands>
    /// 	</settings>
    /// 	<parameter id="123" type="string" isInteractive="false" default="default-value"/>
    /// 	<parameter id="124" type="plain-text-list" name="plain-list-filter"/>
    /// 	<parameter id="125" type="datetime" isInteractive="true" />
    /// 	<parameter id="126" type="numeric-text-list"/>
    /// 	<parameter id="127" type="rich-text-list"/>
    /// 	<parameter id="128" type="range-list"/>
    /// 	<parameter id="129" type="range"/>
    /// 	<parameter id="130" type="date" isInteractive="true" right="EXCELSEARCHCALLER" />
    /// </customAttributeGroup>
    /// 
    /// 
    /// XML structure of xml-def for User Filter Template
    /// 
    /// <userFilterTemplate id="123" name="Template name">
    /// 	<settings type="filterTemplate" default="true"/>
    /// 	<filters>
    /// 		<filter type="123" right="EXCELSEARCHCALLER"/>
    /// 		<filter type="124"/>
    /// 		....
    /// 	</filters>
    /// </userFilterTemplate>
    /// 
    /// </summary>
    public static class XmlParserUtils
    {
        // XML attribute for filter id
        public const String XmlAttributeId = "id";

        // XML attribute for filter name
        public const String XmlAttributeName = "name";

        // XML attribute for filter type
        public const String XmlAttributeType = "type";

        // XML attribute for flag whether the filter is interactive or not
        public const String XmlAttributeIsInteractive = "isInteractive";

        // XML element for flag whether the filter is defauls or not
        public const String XmlAttributeIsDefault = "isDefault";

        // XML element for flag whether to show filter name in simple filter panel or not
        public const String XmlAttributeShowFilterNameInSimpleSearch = "showFilterNameInSimpleSearch";

        // XML attribute for default value to be inserted in the filter name
        public const String XmlAttributeDefaultValue = "default";

        /// <summary>
        /// The attribute name differs from the "limit" attribute shown in the sample XML above.
        /// </summary>
        public const String XmlAttributeSortCommandsLimit = "sortCommandsLimit";

        // XML attribute for rights calling a parameter
        public const String XmlAttributeRight = "right";

        // XML element with filter settings
        public const String XmlElementSettings = "settings";

        // XML element containing the list of filter handlers
        public const String XmlElementHandlers = "handlers";

        // XML element containing one filter handler
        public const String XmlElementHandler = "handler";

        // XML element containing list of filters
        public const String XmlElementFilters = "filters";

        // XML element with query to be parsed in a Domain Object
        public const String XmlElementQuery = "query";

        /// <summary>
        /// A separate element name from "query"; the two are distinct constants.
        /// </summary>
        public const String XmlElementSearchQuery = "searchQuery";

        // XML element with sort command to be parsed for domain object
        public const String XmlElementSortCommand = "sortCommand";

        // XML element with parameter
        public const String XmlElementParameter = "parameter";

        // Node name for the CTE expression
        public const String XmlCteExpression = "cteExpression";

        // Node name for the SELECT expression
        public const String XmlElementSelect = "select";

        // Node name for the FROM expression
        public const String XmlElementFrom = "from";

        // Node name for the WHERE expression
        public const String XmlElementWhere = "where";

        // Node name for the GROUP BY expression
        public const String XmlElementGroupBy = "groupBy";

        // Node name for the HAVING expression
        public const String XmlElementHaving = "having";

        // Node name for the keyword parameter
        public const String XmlElementKeywordParameter = "keywordParameter";

        // Node name for the evaluate pattern
        public const String XmlElementEvaluatePattern = "evaluatePattern";

        // Node name for the evaluate operator
        public const String XmlElementEvaluateOperator = "evaluateOperator";

        // Node name for the value parameter
        public const String XmlElementValueParameter = "valueParam";

        // Node name for the template ID parameter
        public const String XmlElementTemplateIDParameter = "templateParam";

        // Error when an XML node is not found
        public const string ExceptionFormatMissingNode = "Required element or attribute '{0}' is missing.";

        // Error when an XML node is empty
        public const string ExceptionFormatEmptyElement = "Element '{0}' cannot be empty.";

        /// <summary>
        /// Always throws XmlException and never returns. The message is formatted with the current
        /// culture. Example: ExceptionFormatMissingNode with "id" gives "Required element or
        /// attribute 'id' is missing.".
        /// </summary>
        public static void ThrowXmlException(string _exceptionMessageFormat, params object[] _messageParams)
        {
            throw new XmlException(string.Format(CultureInfo.CurrentCulture, _exceptionMessageFormat, _messageParams));
        }

    } // END XmlParserUtils CLASS
}
