using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface ICaseAndConfigurationItemRelationManager
    /// </summary>
    public interface ICaseAndConfigurationItemRelationManager
    {
        /// <summary>
        /// Deletes all configuration items relations by support case.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void DeleteAllConfigurationItemsRelationsByCase (CalsaVel.Domain.Case _case);

        /// <summary>
        /// Adds a relation between the support case and the configuration item.
        /// </summary>
        void AddCaseAndConfigurationItemRelation(CalsaVel.Domain.Case _case, CalsaVel.Domain.ConfigurationItem _configurationItem);
        
    }
}
