using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITaskHistoryEntryDAO.
	/// </summary>
	public interface ITaskHistoryEntryDAO
	{
		/// <summary>
		/// Save the given task history entry
		/// </summary>
		/// <param name="_entry">task history entry</param>
		void Save(TaskHistoryEntry _entry);

		/// <summary>
		/// Loads the entrys by task id
		/// </summary>
		/// <param name="_taskId">task id</param>
		/// <returns>DataTable</returns>
		DataTable LoadHistoryEntriesByTaskId(long _taskId);

		/// <summary>
		/// Loads the last user object set in a history entry with the given task id
		/// </summary>
		/// <param name="_taskId">task id</param>
		/// <param name="_taskStatus">Task Status Code as int</param>
		/// <param name="_substituteUser">boolean for substitute user inclusion</param>
		/// <returns>User</returns>
		User LoadUserFromLastStatusChangedHistoryEntry(long _taskId, int _taskStatus, string _statusHistoryEntryField, bool _substituteUser);
	}
}
