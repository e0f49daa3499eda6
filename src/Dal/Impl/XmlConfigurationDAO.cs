using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// XML configurations; a configuration's type is an XmlConfigurationType (by name and area), its
    /// mandator may be none.
    /// </summary>
    public class XmlConfigurationDAO : AbstractDAO, IXmlConfigurationDAO
    {
        private const string WITH_TYPE = "SELECT x.*, t.name AS typeName, t.configArea, m.boMandatorId FROM tbXmlConfiguration x"
                                         + " LEFT JOIN tbXMLConfigurationType t ON t.tbXMLConfigurationType_ID = x.tbXMLConfigurationType_ID LEFT JOIN tbMandator m ON m.tbMandator_ID = x.tbMandator_ID";

        public XmlConfiguration LoadXmlConfigurationById(long _id)
        {
            return LoadById<XmlConfiguration>(_id);
        }

        public void SaveXmlConfiguration(XmlConfiguration _configuration)
        {
            SaveObject(_configuration);
        }

        /// <summary>
        /// The configurations of the area and type when given, with their type's name and area and
        /// their mandator's business id; only those of the mandator or of none unless the user may
        /// see all mandators.
        /// </summary>
        public DataTable LoadXmlConfigurations(string _area, XmlConfigurationType _type, Mandator _mandator, bool _hasMandatorRole, string _sortExpression, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            if (!string.IsNullOrEmpty(_area)) filter.Add("t.configArea = " + filter.P(_area));
            if (_type != null) filter.Add("x.tbXMLConfigurationType_ID = " + filter.P(_type));
            if (!_hasMandatorRole) filter.Add("(x.tbMandator_ID = " + filter.P(_mandator) + " OR x.tbMandator_ID IS NULL)");
            return Query(filter.Sorted(WITH_TYPE + filter.Where, _sortExpression, _sortDirection, "name", 0), filter.Values);
        }

        public DataTable LoadByIdAndWrapIntoDataTable(long _id)
        {
            return Query(WITH_TYPE + " WHERE x.tbXmlConfiguration_ID = @p0", _id);
        }

        /// <summary>
        /// The configurations of the type (by name), of the mandator or of none unless the user may
        /// see all mandators.
        /// </summary>
        public IList<XmlConfiguration> LoadXmlConfigurationByType(string _type, Mandator _mandator, bool _hasMandatorRole)
        {
            string sql = "SELECT x.* FROM tbXmlConfiguration x JOIN tbXMLConfigurationType t ON t.tbXMLConfigurationType_ID = x.tbXMLConfigurationType_ID WHERE t.name = @p0";
            if (!_hasMandatorRole) sql += " AND (x.tbMandator_ID = @p1 OR x.tbMandator_ID IS NULL)";
            return Typed(LoadCollection<XmlConfiguration>(sql + " ORDER BY x.tbXmlConfiguration_ID", _type, _mandator));
        }

        public void DeleteById(long _configID)
        {
            Execute("DELETE FROM tbXmlConfiguration WHERE tbXmlConfiguration_ID = @p0", _configID);
        }

        /// <summary>
        /// Whether another configuration has the same type and mandator.
        /// </summary>
        public bool CheckIfConfigurationAlreadyExists(XmlConfiguration _configuration)
        {
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM tbXmlConfiguration WHERE tbXMLConfigurationType_ID = @p0 AND tbMandator_ID IS NOT DISTINCT FROM @p1 AND tbXmlConfiguration_ID <> @p2)",
                                _configuration.XmlConfigurationType, _configuration.Mandator, _configuration.Id);
        }

        public XmlConfiguration LoadXmlConfigurationByTypeAndMandator(XmlConfigurationType _type, Mandator _mandator)
        {
            IList list = LoadCollection<XmlConfiguration>("SELECT * FROM tbXmlConfiguration WHERE tbXMLConfigurationType_ID = @p0 AND tbMandator_ID IS NOT DISTINCT FROM @p1 ORDER BY tbXmlConfiguration_ID", _type, _mandator);
            return list.Count == 0 ? null : (XmlConfiguration)list[0];
        }

        private static IList<XmlConfiguration> Typed(IList _list)
        {
            List<XmlConfiguration> result = new List<XmlConfiguration>();
            foreach (XmlConfiguration configuration in _list) result.Add(configuration);
            return result;
        }
    }
}
