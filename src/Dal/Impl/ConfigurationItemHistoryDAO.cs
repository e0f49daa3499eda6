/*
 * Reads and stores the change history entries of configuration items through the inherited
 * AbstractDAO helpers.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ConfigurationItemHistoryDAO : AbstractDAO, IConfigurationItemHistoryDAO
    {
        /// <summary>
        /// The entries of the item, newest first, with the names of the user and the substitute.
        /// </summary>
        public DataTable LoadConfigurationItemHistoryEntriesForCI(long _ciID)
        {
            // Both user joins are LEFT joins, so entries without a user or substitute still appear
            // with NULL names; entries with the same dateCreated put the higher id first.
            return Query("SELECT h.*, u.loginName, u.firstName, u.lastName, su.loginName AS substituteLoginName, su.firstName AS substituteFirstName, su.lastName AS substituteLastName"
                         + " FROM tbConfigurationItemHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser su ON su.tbUser_ID = h.tbSubstituteUser_ID"
                         + " WHERE h.tbConfigurationItem_ID = @p0 ORDER BY h.dateCreated DESC, h.tbConfigurationItemHistoryEntry_ID DESC", _ciID);
        }

        public void Save(ConfigurationItemHistoryEntry _configurationItemHistoryEntry)
        {
            SaveObject(_configurationItemHistoryEntry);
        }
    }
}
