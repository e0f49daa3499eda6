using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Manages the link records between SLA positions and configuration items.
    /// </summary>
    public interface IServiceLevelAgreementPositionConfigurationItemManager
    {
        /// <summary>
        /// Returns the ConfigurationItem of a SLA position with the given ID.
        /// </summary>
        ServiceLevelAgreementPositionConfigurationItem GetServiceLevelAgreementPositionConfigurationItemById(long _slaCiId);

        /// <summary>
        /// Returns a SLA position CI with the given SLA position and ci.
        /// </summary>
        /// <param name="_ci">ConfigurationItem</param>
        ServiceLevelAgreementPositionConfigurationItem GetServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPosition _slaPosition, ConfigurationItem _ci);

        /// <summary>
        /// Saves Sla Position ConfigurationItem
        /// </summary>
        void SaveServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi);

        /// <summary>
        /// Deletes a Sla Position CI entry.
        /// </summary>
        void DeleteServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi);

        /// <summary>
        /// Imports the given configuration items into the given SLA position.
        /// </summary>
        void ImportServiceLevelAgreementPositionConfigurationItems(ServiceLevelAgreementPosition _slaPosition, List<ConfigurationItem> _configurationItems);
    }
}
