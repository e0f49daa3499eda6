/*
 * Thin service over the case/configuration-item relation DAO. Each method passes its case, and its
 * item where there is one, unchanged to the injected DAO. That DAO is set through a write-only
 * property and must be set before any call.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseAndConfigurationItemRelationManager : ICaseAndConfigurationItemRelationManager
    {
        private ICaseAndConfigurationItemRelationDAO caseAndConfigurationItemRelationDAO;

        public ICaseAndConfigurationItemRelationDAO CaseAndConfigurationItemRelationDAO
        {
            set { this.caseAndConfigurationItemRelationDAO = value; }
        }

        /// <summary>
        /// Removes every configuration-item link of the case, so a later
        /// AddCaseAndConfigurationItemRelation starts from an empty set.
        /// </summary>
        public void DeleteAllConfigurationItemsRelationsByCase(Case _case)
        {
            caseAndConfigurationItemRelationDAO.DeleteAllConfigurationItemsRelationsByCase(_case);
        }

        public void AddCaseAndConfigurationItemRelation(Case _case, ConfigurationItem _configurationItem)
        {
            caseAndConfigurationItemRelationDAO.InsertCaseAndConfigurationItemRelation(_case, _configurationItem);
        }

    }
}
