using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// List of methods for RequestForChangeAndTask
	/// </summary>
	public interface IRequestForChangeAndTaskRelationDAO
	{
		/// <summary>
		/// Adds one link between a change request and a task.
		/// </summary>
		void InsertRequestForChangeAndTaskRelation(RequestForChange _requestForChange, Task _task);

		/// <summary>
		/// Removes every change request link of the task.
		/// </summary>
		void DeleteAllRequestForChangeAndTaskRelations(Task _task);
	}
}
