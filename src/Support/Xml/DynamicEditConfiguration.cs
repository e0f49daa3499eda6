using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalsaVel.Support.Xml
{
    /// <summary>
    /// Areas keep document order. NotSortedCustomAttributeAreaVisible is false when the layout has
    /// no such element.
    /// </summary>
    public class DynamicEditConfiguration : DynamicConfigurationBaseObject
    {
        /// <summary>
        /// True if the UI may be changed by the user, otherwise false.
        /// </summary>
        public bool CustomizeLayout { get; set; }

        /// <summary>
        /// A group of rendered Edit Areas, such as "MasterData", "Attachments", ...
        /// </summary>
        public IList<AreaEdit> Areas { get; set; }

        /// <summary>
        /// Defines if the unsorted Custom Attribute Area should be rendered as well.
        /// </summary>
        public bool NotSortedCustomAttributeAreaVisible { get; set; }
    }
}
