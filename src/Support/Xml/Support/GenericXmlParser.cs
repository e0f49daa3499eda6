using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace CalsaVel.Support.Xml.Support
{
    /// <summary>
    /// Builds objects from XML by reflection over the XmlClass and XmlProperty attributes. Nested
    /// generic collections are parsed recursively.
    /// </summary>
    public class GenericXmlParser
    {
        #region Public Methods

        /// <summary>
        /// Attempts to parse the xml nodes into the certain type
        /// </summary>
        /// <param name="_nodes">The collection of nodes</param>
        /// <param name="_parsingType">The value type to be paresd with</param>
        /// <returns>An instance of type strored in obj type variable supplied with the paramenter data if the supplied type is 
        /// xml-mapped (has the XmlClass and XmlProperty attributes defined)</returns>
        /// <exception cref="Exception">If the provided type does not have the required attributes defined or a property
        /// cannot be parsed this exception is raised.</exception>
        public object ParseXml(XmlNodeList _nodes, Type _parsingType)
        {
            //we get the propertyattributes into a variable to store it and to be able to run a few times
            XmlProperty[] properties = XmlProperty.GetXmlPropertyAttributes(_parsingType);

            // we get the xml class attribute
            XmlClass xmlClass = XmlClass.GetXmlClass(_parsingType);

            // Only direct children of the current level are searched, matched by exact name.
            IEnumerable<XmlNode> nodes = _nodes.Cast<XmlNode>();

            //we create a new instance of the type
            object xmlInstance = _parsingType.GetConstructor(new Type[] { }).Invoke(new object[] { });

            //for each property defined in this current attribute
            foreach (XmlProperty xmlProperty in properties)
            {
                try
                {
                    //we get the reflection versoin of the type
                    PropertyInfo parsingProperty = _parsingType.GetProperty(xmlProperty.TransientName);
                    //we select all the relevant nodes with the name of the reference
                    IEnumerable<XmlNode> selectedNodes = nodes.Where(node => node.Name.Equals(xmlProperty.XmlNodeName));
                    //we set the value of the objViewNodes node
                    XmlNode objRootNode = selectedNodes.FirstOrDefault();


                    object value = null;
                    if (xmlProperty.XmlNodeType == XmlProperty.COLLECTION)
                    {
                        // A generic collection such as List<T> is rebuilt from its own type
                        // arguments. Each child element is parsed as types[0] from that child's
                        // own children.
                        if (xmlProperty.TransientType.IsGenericType)
                        {
                            Type[] types = xmlProperty.TransientType.GetGenericArguments();

                            Type findGenericType = xmlProperty.TransientType.GetGenericTypeDefinition();
                            Type useGenericType = findGenericType.MakeGenericType(types);

                            //we create a new instance of the generic type
                            object tmpCollection = Activator.CreateInstance(useGenericType);
                            MethodInfo add = GetAddMethod(tmpCollection.GetType());

                            // A type with neither Add nor SetValue stays an empty collection but
                            // is still assigned.
                            if (add != null)
                            {
                                foreach (XmlNode xmlNode in objRootNode.ChildNodes)
                                {
                                    //foreach one we validate
                                    object obj = ParseXml(xmlNode.ChildNodes, types[0]);
                                    //this is my object, edit it
                                    tmpCollection.GetType()
                                        .InvokeMember(add.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, tmpCollection, new object[] { obj });
                                }
                            }

                            value = tmpCollection;
                        }
                        else if (xmlProperty.TransientType.IsArray)
                        {
                            // Arrays are filled only with strings, so a non-string element type
                            // fails on assignment.
                            if (xmlProperty.TransientType.GetInterface("IList") != null)
                            {
                                IList tmp = (IList)Activator.CreateInstance(xmlProperty.TransientType, new object[] { objRootNode.ChildNodes.Count });
                                for (int i = 0; i < objRootNode.ChildNodes.Count; i++)
                                {
                                    string val = (string)objRootNode.ChildNodes[i].InnerText.Trim();
                                    tmp[i] = val;
                                }

                                value = tmp;
                            }
                            else
                            {
                                throw new Exception("Not supported property " + xmlProperty.TransientName + " of type " + xmlProperty.TransientType.FullName);
                            }
                        }
                        else
                        {
                            throw new Exception("Not supported property " + xmlProperty.TransientName + " of type " + xmlProperty.TransientType.FullName);
                        }
                    }
                    else if (xmlProperty.XmlNodeType == XmlProperty.PROPERTY)
                    {
                        // A plain property always receives the trimmed inner text as a string. Any
                        // other property type must accept a string.
                        value = ((string)objRootNode.InnerText.Trim());
                    }

                    parsingProperty.SetValue(xmlInstance, value, null);
                }
                catch (Exception e)
                {
                    // Every failure is wrapped in a plain Exception with only the inner message;
                    // the stack trace is lost.
                    throw new Exception("Error parsing xmlProperty " + xmlProperty.TransientName + " mapped with " + xmlProperty.XmlNodeType + " for " + _parsingType.FullName + "\n" + e.Message);
                }
            }

            return xmlInstance;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Attempts to find an Add or SetValue method in the supplied type
        /// </summary>
        /// <param name="_type">Type for witch we seek the add method</param>
        /// <returns>Null if the add method is not found otherwise returns the MethodInfo instance</returns>
        private MethodInfo GetAddMethod(System.Type _type)
        {
            MethodInfo toReturn = null;
            // Add is preferred over SetValue. GetMethod throws AmbiguousMatchException if the name
            // is overloaded.
            if (_type.GetMethod("Add") != null)
            {
                toReturn = _type.GetMethod("Add");
            }
            else if (_type.GetMethod("SetValue") != null)
            {
                toReturn = _type.GetMethod("SetValue");
            }

            return toReturn;
        }
        #endregion
    }
}
