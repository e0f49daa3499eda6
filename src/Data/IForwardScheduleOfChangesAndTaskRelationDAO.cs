using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides ways to manage TaskRelated ForwardScheduleOfChanges.
	/// </summary>
	public interface IForwardScheduleOfChangesAndTaskRelationDAO
	{
		/// <summary>
		/// Inserts a new ForwardScheduleOfChangesAndTask relation
		/// </summary>
		/// <param name="_forwardScheduleOfChanges"></param>
		/// <param name="_task"></param>
		void InsertForwardScheduleOfChangesAndTaskRelation(ForwardScheduleOfChanges _forwardScheduleOfChanges, Task _task);
        /// <summary>
        /// Deletes all ForwardScheduleOfChanges and Task Relations
        /// </summary>
        /// <param name="_task"></param>
        void DeleteAllForwardScheduleOfChangesAndTaskRelations(Task _task);
        /// <summary>
        /// Returns the newest forward schedule of change related to the task.
        /// </summary>
        /// <param name="_task"></param>
        /// <returns></returns>
        ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Task _task);
	}
}
