/*
 * Element and attribute names of the edit configuration XML. The root carries customizeLayout and
 * has Area children with an id. Each Area holds Field or Placeholder children. A Field has type
 * and visible attributes and the Target, Mandatory, Readonly, EditRight and VisibilityRight child
 * elements.
 */
namespace CalsaVel.Support.DynamicGUI.Schema
{
    public class EditSchemaNodeAndAttributeNames
    {
        public const string ROOTNODE = "DynamicEditConfiguration";
        public const string ROOTNODE_ATTRIBUTE_CUSTOMIZELAYOUT = "customizeLayout";
        public const string AREANODE = "Area";
        public const string AREANODE_ATTRIBUTE_ID = "id";
        public const string PLACEHOLDER = "Placeholder";

        public const string FIELDNODE = "Field";
        public const string FIELDNODE_ATTRIBUTE_TYPE = "type";
        public const string FIELDNODE_ATTRIBUTE_VISIBLE = "visible";

        public const string TARGET = "Target";
        public const string MANDATORY = "Mandatory";
        public const string READONLY = "Readonly";
        public const string EDITRIGHT = "EditRight";
        public const string VISIBILITYRIGHT = "VisibilityRight";

        /// <summary>
        /// An optional child of the root; its visible attribute turns the unsorted custom attribute
        /// area on.
        /// </summary>
        public const string NOTSORTEDCUSTOMATTRIBUTEAREA = "NotSortedCustomAttributeArea";
        public const string NOTSORTEDCUSTOMATTRIBUTEAREA_ATTRIBUTE_VISIBLE = "visible";
    }
}
