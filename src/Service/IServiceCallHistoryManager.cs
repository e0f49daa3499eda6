/*
 * Extends ITaskHistoryManager with history entries for a configuration item being added to or
 * removed from a service call.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IServiceCallHistoryManager : ITaskHistoryManager
    {
        void CreateHistoryEntryOnConfigurationItemAdded(ServiceCall _serviceCall, ConfigurationItem _configurationItem);

        void CreateHistoryEntryOnConfigurationItemRemoved(ServiceCall _serviceCall, ConfigurationItem _configurationItem);
    }
}
