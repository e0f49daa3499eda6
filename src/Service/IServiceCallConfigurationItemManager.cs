/*
 * Declares the link records between service calls and configuration items: creating, updating,
 * finding by pair or by link id, counting per service call id, deleting by link id, and saving.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IServiceCallConfigurationItemManager
    {
        void Save(ServiceCallConfigurationItem _serviceCallConfigurationItem);

        void CreateServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem);

        ServiceCallConfigurationItem GetServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem);

        ServiceCallConfigurationItem GetServiceCallConfigurationItem(long _serviceCallConfigurationItemId);

        /// <summary>
        /// Takes the service call id as long, not the ServiceCall object.
        /// </summary>
        int GetServiceCallConfigurationItemCount(long _serviceCallId);

        void DeleteServiceCallConfigurationItem(long _serviceCallConfigurationItemID);

        void Update(ServiceCall _serviceCall, ConfigurationItem _configurationItem);
    }
}
