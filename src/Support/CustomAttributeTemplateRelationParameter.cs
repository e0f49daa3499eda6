using CalsaVel.Domain;

namespace CalsaVel.Support
{
    /// <summary>
    /// A container class that serves as a transient parameter to the
    /// relation-object that defines a many-to-many relation between templates and
    /// groups, including meta-data regarding the mandatory status of and
    /// the display order of the groups.
    /// </summary>
    public class CustomAttributeTemplateRelationParameter
    {
        private bool isMandatory = false;
        private int displayOrder = 0;
        private CustomAttributeTemplate customAttributeTemplate = null;
        private CustomAttributeGroup customAttributeGroup = null;

        /// <summary>
        /// Gets or sets if the data that's stored in custom attributes in the group
        /// is mandatory for the template.
        /// </summary>
        public bool IsMandatory
        {
            get { return this.isMandatory; }
            set { this.isMandatory = value; }
        }

        /// <summary>
        /// Gets or sets the display order (or index) of the group in the template.
        /// </summary>
        public int DisplayOrder
        {
            get { return this.displayOrder; }
            set { this.displayOrder = value; }
        }

        /// <summary>
        /// Gets or sets a reference to the template.
        /// </summary>
        public CustomAttributeTemplate CustomAttributeTemplate
        {
            get { return this.customAttributeTemplate; }
            set { this.customAttributeTemplate = value; }
        }

        /// <summary>
        /// Gets or sets a reference to the configuration-item-group.
        /// </summary>
        public CustomAttributeGroup CustomAttributeGroup
        {
            get { return this.customAttributeGroup; }
            set { this.customAttributeGroup = value; }
        }



    }
}
