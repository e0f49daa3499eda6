using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITaskHeaderDAO.
	/// </summary>
	public interface ITaskHeaderDAO
	{
		/// <summary>
		/// Loads Header
		/// </summary>
		TaskHeader Load(long _taskHeaderId);

		/// <summary>
		/// Save Header
		/// </summary>
		/// <param name="_taskHeader"></param>
		void Save(TaskHeader _taskHeader);
	}
}
