/*
 * Abstract base shared by the parsed display and edit configurations; the cache stores these as
 * its values.
 */
using System.Xml.Serialization;

namespace CalsaVel.Support.Xml
{
    public abstract class DynamicConfigurationBaseObject
    {
    }
}
