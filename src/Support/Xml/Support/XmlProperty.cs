using System;
using System.Collections;
using System.Reflection;

namespace CalsaVel.Support.Xml.Support
{
    /// <summary>
    /// XML annotation defines whether a certain property should be parsed form xml and how
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlProperty : Attribute
    {
        /// <summary>
        /// Node type markers. COLLECTION means the element's children become the items; PROPERTY
        /// means the element's inner text becomes the value.
        /// </summary>
        public const String COLLECTION = "COLLECTION";
        public const String PROPERTY = "PROPERTY";

        public string XmlNodeName { get; set; }

        public string XmlNodeType { get; set; }

        public XmlProperty(String _nodeName)
        {
            XmlNodeName = _nodeName;
            // With one argument the node defaults to a plain PROPERTY.
            XmlNodeType = PROPERTY;
        }

        public XmlProperty(String _nodeName, String _type)
        {
            XmlNodeName = _nodeName;
            XmlNodeType = _type;
        }

        // These fields will be reflected over
        public string TransientName { get; set; }
        /// <summary>
        /// Filled in by GetXmlPropertyAttributes from the property it decorates; null until then.
        /// </summary>
        public Type TransientType { get; set; }

        /// <summary>
        /// Retrieves all the xml property attributes for a type
        /// </summary>
        /// <param name="_persistentType"></param>
        /// <returns></returns>
        public static XmlProperty[] GetXmlPropertyAttributes(Type _persistentType)
        {
            // Create an array of properties using the Public instance reflection
            PropertyInfo[] properties = _persistentType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            //we create an arraylist that will store the found properties hopefully
            ArrayList allProperties = new ArrayList();
            //we go through all the properties
            for (int i = 0; i < properties.Length; i++)
            {
                //we get all of the corresponding custom attributes for the property
                XmlProperty[] atts = (XmlProperty[])properties[i].GetCustomAttributes(typeof(XmlProperty), true);
                //if there are more of them we throw an exception
                if (atts.Length > 1)
                {
                    // At most one XmlProperty per property is allowed. The message still uses the
                    // name PersistentProperty.
                    throw new Exception("There was too many PersistentProperty attributes supplied for Type:" + _persistentType.FullName + " and Property: " + properties[i].Name);
                }

                //otherwise if there were no properties found its not an issue, we just skip it
                if (atts.Length > 0)
                {
                    //we set the type and the name to the property variables held by the attribute
                    atts[0].TransientName = properties[i].Name;
                    // The name and type are written onto the attribute instances that reflection
                    // returns. Callers must use the array returned here, not fresh attributes.
                    atts[0].TransientType = properties[i].PropertyType;

                    //we add it to the array and move forward
                    allProperties.Add(atts[0]);
                }
            }
            //we return the array of all the found properties
            return (XmlProperty[])allProperties.ToArray(typeof(XmlProperty));
        }
    }
}
