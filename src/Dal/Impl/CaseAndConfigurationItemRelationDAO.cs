/*
 * Clears and adds relation rows, binding each Case and ConfigurationItem as its id.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The relation table tbCaseAndConfigurationItemRelation of cases and configuration items.
    /// </summary>
    public class CaseAndConfigurationItemRelationDAO : AbstractDAO, ICaseAndConfigurationItemRelationDAO
    {
        public void DeleteAllConfigurationItemsRelationsByCase(Case _case)
        {
            Execute("DELETE FROM tbCaseAndConfigurationItemRelation WHERE tbSupportCase_ID = @p0", _case);
        }

        public void InsertCaseAndConfigurationItemRelation(Case _case, ConfigurationItem _configurationItem)
        {
            // Nothing here checks for an existing pair, so replacing a case's items means deleting
            // all of its relations first and then inserting each item once.
            Execute("INSERT INTO tbCaseAndConfigurationItemRelation (tbSupportCase_ID, tbConfigurationItem_ID) VALUES (@p0, @p1)", _case, _configurationItem);
        }
    }
}
