/*
 * Element and attribute names of the display configuration XML, which the parser matches while
 * walking a document. An Area's type attribute holds Display or Tooltip, and that value picks
 * which property the area fills.
 */
namespace CalsaVel.Support.DynamicGUI.Schema
{
    public class DisplaySchemaNodeAndAttributeNames
    {
        public const string ROOTNODE = "DynamicDisplayConfiguration";
        public const string AREANODE = "Area";
        public const string AREANODE_ATTRIBUTE_TYPE = "type";
        public const string LINK = "link";
        public const string LINK_ATTRIBUTE_KEY = "key";
        public const string LINK_ATTRIBUTE_RESULTTYPE = "resultType";

        /// <summary>
        /// Values allowed in a link's resultType attribute.
        /// </summary>
        public const string RESULTTYPE_COMPANY = "Company";
        public const string RESULTTYPE_CUSTOMER = "Customer";

        public const string AREANODE_TYPE_DISPLAY = "Display";
        public const string AREANODE_TYPE_TOOLTIP = "Tooltip";
    }
}
