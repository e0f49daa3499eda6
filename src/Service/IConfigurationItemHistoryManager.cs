/*
 * Declares reading and writing history entries for configuration items. One query returns a CI's
 * entries by id as a DataTable. The Create methods each take the object involved in an event, such
 * as a CI, two related CIs, a task, a user–CI assignment, a service call or an SLA position CI,
 * while SaveConfigurationItemHistoryEntry stores an already built entry.
 */
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IConfigurationItemHistoryManager {
		DataTable GetConfigurationItemHistoryEntriesForCI(
			long _ciID
			);

		void CreateHistoryEntryOnConfigurationItemCreated(
			ConfigurationItem _configurationItem
			);

		void CreateHistoryEntryOnConfigurationItemSaved(
			ConfigurationItem _configurationItem
			);

		/// <summary>
		/// Receives both ends of the new relation, parent first, then child.
		/// </summary>
		void CreateHistoryEntryOnConfigurationItemsRelated(
			ConfigurationItem _parentCI,
			ConfigurationItem _childCI
			);

		void CreateHistoryEntryOnTaskCompletion(
			Task _task
			);

		/// <summary>
		/// Assignment and unassignment both take the same UserConfigurationItem link object.
		/// </summary>
		void CreateConfigurationItemHistoryEntryOnUserAssigned(
			UserConfigurationItem _userConfigurationItem
			);

		void CreateConfigurationItemHistoryEntryOnUserUnAssigned(
			UserConfigurationItem _userConfigurationItem
			);

		void CreateConfigurationItemHistoryEntryOnServiceCallCreated(
			ConfigurationItem _configurationItem,
			ServiceCall _serviceCall
			);

		void SaveConfigurationItemHistoryEntry(
			ConfigurationItemHistoryEntry _configurationItemHistoryEntry
			);

		void CreateConfigurationItemHistoryEntryOnAttachmentAdded(
			ConfigurationItem _configurationItem
			);

		void CreateConfigurationItemHistoryEntryOnAttachmentDeleted(
			ConfigurationItem _configurationItem
			);

		void CreateConfigurationItemHistoryEntryOnTaskDeleted(
			ConfigurationItem _configurationItem
			);

		void CreateHistoryEntryOnSlaPositionCiAdded(ServiceLevelAgreementPositionConfigurationItem _slaPosCi);

		void CreateCiHistoryEntryOnSlaPositionCiRemoved(ServiceLevelAgreementPositionConfigurationItem _slaPosCi);
	}
}
