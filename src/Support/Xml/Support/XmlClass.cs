/*
 * An attribute naming the XML element a class maps to; GetXmlClass reads it from a type.
 */
using System;

namespace CalsaVel.Support.Xml.Support
{
    [AttributeUsage(AttributeTargets.Class)]
    public class XmlClass : Attribute
    {
        public string XmlNodeName { get; set; }

        public XmlClass(String _xmlNodeName)
        {
            XmlNodeName = _xmlNodeName;
        }

        public static XmlClass GetXmlClass(Type _persistentType)
        {
            XmlClass type = null;

            // Inherited attributes are included, and only the first one found is used.
            Object[] cla = _persistentType.GetCustomAttributes(typeof(XmlClass), true);
            System.Collections.IEnumerator cIt = cla.GetEnumerator();
            //we go to the first instance of the loop
            if (cIt.MoveNext())
            {
                type = (XmlClass)cIt.Current;
                //there should only be 1 xml class attribute
                if (String.IsNullOrEmpty(type.XmlNodeName))
                {
                    throw new Exception("XmlNodeName was not supplied for instance of " + _persistentType.FullName);
                }
            }
            else
            {
                // An abstract type without the attribute yields null; a concrete type throws.
                if (!_persistentType.IsAbstract)
                {
                    throw new Exception("There was no XmlClass attribute supplied for " + _persistentType.FullName);
                }
            }

            return type;
        }
    }
}
