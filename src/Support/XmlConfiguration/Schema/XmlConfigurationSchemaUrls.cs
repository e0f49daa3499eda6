/*
 * Maps one of two schema identifiers to a configuration type name, and any other value to an empty
 * string.
 */
namespace CalsaVel.Support.XmlConfiguration.Schema
{
    public class XmlConfigurationSchemaUrls
    {
        public const string VALUELISTSCHEMA = "http://CalsaVel/SapValueListConfigurationSchema.xsd";
        public const string REQUESTSCHEMA = "http://CalsaVel/SapServiceRequestSchema.xsd";

        public static string GetXmlConfigurationTypesBySchema(string _schema)
        {
            // Matching is exact and case-sensitive; a null schema goes to the default case.
            switch (_schema)
            {
                case (XmlConfigurationSchemaUrls.REQUESTSCHEMA):
                    return "SAP_SERVICE_REQUEST";
                case (XmlConfigurationSchemaUrls.VALUELISTSCHEMA):
                    return "SAP_VALUELIST_CONFIGURATION";
                default:
                    return string.Empty;
            }
        }
    }
}
