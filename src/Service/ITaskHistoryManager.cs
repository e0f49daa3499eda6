using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Provides methods for handling the corresponding DAO methods. Because
    /// the task history entries are not business objects they do not have to
    /// be saved separately - they have only to be saved with the corresponding
    /// business object method (task.Save). Hence the manager methods only start
    /// i.e. task.AddTaskHistoryEntry. 
    /// </summary>
    public interface ITaskHistoryManager
    {
        /// <summary>
        /// Creates a task history entry on create task.
        /// </summary>
        void CreateHistoryEntryOnTaskCreated(Task _task);

        /// <summary>
        /// Creates a task history entry on estimated start changed
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnEstimatedStartChanged(Task _task);

        /// <summary>
        /// Creates a task history entry on estimated end changed
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnEstimatedEndChanged(Task _task);

        /// <summary>
        /// Creates a task history entry on start changed
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnStartChanged(Task _task);

        /// <summary>
        /// Creates a task history entry on end changed
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnEndChanged(Task _task);

        /// <summary>
        /// Creates a task history entry on user changed 
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnUserChanged(Task _task);

        /// <summary>
        /// Creates a task history entry on status changed
        /// on the given task object.
        /// </summary>
        void CreateHistoryEntryOnStatusChanged(Task _task);

        /// <summary>
        /// Gets all history entries of the given task and prepares them for display.
        /// Prepared for display means: - user names instead of ids, - readable status descriptions
        /// instead of status integers, - no time for dates.
        /// </summary>
        DataTable GetHistoryEntriesByTaskId(long _taskId);

		/// <summary>
		/// Adds history entries for the given new task.
		/// </summary>
		void AddHistoryEntriesForNewTask(Task _task);

		/// <summary>
		/// Adds history entries as appropriate for the changes between the given objects.
		/// </summary>
		void AddHistoryEntriesForExistingTask(Task _task, Task _oldTask);

		/// <summary>
		/// Gets the latest user which is connected to the last history entry for the task's status.
		/// </summary>
		/// <param name="_taskStatus">
        /// the task status, restricts the history entry to be found.
        /// pass a negative integer if no restriction is declared.
        /// </param>
		User GetUserFromLastStatusChangedHistoryEntry(Task _task, int _taskStatus, bool _substituteUser);
    }
}
