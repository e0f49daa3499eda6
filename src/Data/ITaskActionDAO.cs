using System.Collections.Generic;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITaskActionDAO.
	/// </summary>
	public interface ITaskActionDAO
	{
		/// <summary>
		/// Returns a List containing action names for the provided task possible of list provided as parameter
		/// </summary>
		/// <param name="_taskId">long</param>
		/// <returns>List string</returns>
        List<string> GetTaskActionNames(long _taskId);

		/// <summary>
		/// Assigns a task's action names as a whole list. Callers pass the complete set of names
		/// for that task rather than one name at a time.
		/// </summary>
		void SetTaskActions(long _taskId, IList<string> _actionNames);
	}
}
