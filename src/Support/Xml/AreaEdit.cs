using System.Collections.Generic;

namespace CalsaVel.Support.Xml
{
    /// <summary>
    /// Type is filled from the area's id attribute. Fields keep document order, placeholders
    /// included.
    /// </summary>
    public class AreaEdit
    {
        /// <summary>
        /// Type of the Area, may be MasterData, Customerdata, ContactPerson, ...
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Defines all Fields which will be rendered in this area.
        /// </summary>
        public IList<Field> Fields { get; set; }
    }
}
