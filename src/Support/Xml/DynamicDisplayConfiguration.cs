/*
 * Parsed display configuration; Display or Tooltip stays null when the XML has no area of that
 * type.
 */
using System.Xml.Serialization;

namespace CalsaVel.Support.Xml
{
    public class DynamicDisplayConfiguration : DynamicConfigurationBaseObject
    {
        public InfoArea Display { get; set; }
        public InfoArea Tooltip { get; set; }
    }
}
