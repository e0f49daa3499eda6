/*
 * Loads and saves XmlConfigurationType rows in tbXMLConfigurationType through the AbstractDAO
 * helpers. Types are listed by their configArea or picked out singly by name.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class XmlConfigurationTypeDAO : AbstractDAO, IXmlConfigurationTypeDAO
    {
        public XmlConfigurationType LoadXmlConfigurationTypeById(long _id)
        {
            return LoadById<XmlConfigurationType>(_id);
        }

        public void SaveXmlConfigurationType(XmlConfigurationType _configurationType)
        {
            SaveObject(_configurationType);
        }

        public IList<XmlConfigurationType> LoadXmlConfigurationTypesByArea(string _areaType)
        {
            List<XmlConfigurationType> result = new List<XmlConfigurationType>();
            // The untyped IList is copied into a typed list, and the foreach casts each item. The
            // types come sorted by name.
            foreach (XmlConfigurationType type in LoadCollection<XmlConfigurationType>("SELECT * FROM tbXMLConfigurationType WHERE configArea = @p0 ORDER BY name", _areaType)) result.Add(type);
            return result;
        }

        /// <summary>
        /// The type whose name is the area type.
        /// </summary>
        public XmlConfigurationType LoadXmlConfigurationTypeByAreaType(string _areaType)
        {
            // This method compares name, while LoadXmlConfigurationTypesByArea compares
            // configArea, even though both take an area string.
            return LoadSingle<XmlConfigurationType>("SELECT * FROM tbXMLConfigurationType WHERE name = @p0", _areaType);
        }
    }
}
