/*
 * Declares persistence for the mapping between a service call and a configuration item. A mapping
 * is loaded by that pair or by its own id, counted per service call and deleted by id.
 */
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for query ServiceCall-ConfigurationItem mappings.
	/// </summary>
	public interface IServiceCallConfigurationItemDAO {

		void Save(ServiceCallConfigurationItem _serviceCallConfigurationItem);

		int CountServiceCallConfigurationItems(long _serviceCallId);

		void Delete(long _serviceCallConfigurationItemID);

		ServiceCallConfigurationItem LoadServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem);

		ServiceCallConfigurationItem LoadServiceCallConfigurationItem(long _serviceCallConfigurationItemId);
	}
}
