/*
 * Extends the task history with two entry kinds for a service call: a configuration item added and
 * a configuration item removed. Each entry is built by the base class for the service call's Task,
 * so it carries the current user, an optional substitute user and a UTC timestamp. The item's Id
 * is stored as change text and its boConfigurationItemId as fallback text.
 */
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Support.Collection;
using CalsaVel.Service;
using CalsaVel.Data;
using log4net;
using CalsaVel;


namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceCallHistoryManager : TaskHistoryManager, IServiceCallHistoryManager
    {
        public void CreateHistoryEntryOnConfigurationItemAdded(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_serviceCall.Task);
            taskHistoryEntry.Field = "ServiceCall.ConfigurationItemAdded";
            // The numeric Id goes into ChangeText and the readable boConfigurationItemId into
            // ChangeTextFallback, the same split the base class uses for its own entries.
            taskHistoryEntry.ChangeText = _configurationItem.Id.ToString();
            taskHistoryEntry.ChangeTextFallback = _configurationItem.boConfigurationItemId;
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnConfigurationItemRemoved(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_serviceCall.Task);
            taskHistoryEntry.Field = "ServiceCall.ConfigurationItemRemoved";
            taskHistoryEntry.ChangeText = _configurationItem.Id.ToString();
            taskHistoryEntry.ChangeTextFallback = _configurationItem.boConfigurationItemId;
            SaveTaskHistoryEntry(taskHistoryEntry);
        }
    }
}
