/*
 * Passes XML configuration type lookups (by id, by area, by area type) and saves straight through
 * to IXmlConfigurationTypeDAO without any checks or mandator scoping.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using System.Collections.Generic;

namespace CalsaVel.Service.DefaultImplementation {
    public class XmlConfigurationTypeManager : IXmlConfigurationTypeManager
    {
        /// <summary>
        /// Filled by property injection. Every method dereferences it, so a call made before it is
        /// assigned throws NullReferenceException.
        /// </summary>
        public IXmlConfigurationTypeDAO XmlConfigurationTypeDAO { get; set; }
        

        public XmlConfigurationType GetXmlConfigurationById(long _id) {
            XmlConfigurationType conf = XmlConfigurationTypeDAO.LoadXmlConfigurationTypeById(_id);
            return conf;
        }

        public void SaveXmlConfiguration(XmlConfigurationType _xmlConfigurationType) {
            XmlConfigurationTypeDAO.SaveXmlConfigurationType(_xmlConfigurationType);
        }

        public IList<XmlConfigurationType> GetXmlConfigurationTypesByArea(string _area) {
            IList<XmlConfigurationType> result = XmlConfigurationTypeDAO.LoadXmlConfigurationTypesByArea(_area);
            return result;
        }

        /// <summary>
        /// The _areaId argument goes to the DAO unchanged as the area type key.
        /// </summary>
        public XmlConfigurationType GetXmlConfigurationByAreaType(string _areaId) {
            XmlConfigurationType result = XmlConfigurationTypeDAO.LoadXmlConfigurationTypeByAreaType(_areaId);
            return result;
        }


    }
}
