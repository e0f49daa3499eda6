/*
 * Declares adding a change–task relation one pair at a time and removing relations per task.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeAndTaskRelationManager {
		void AddChangeAndTaskRelation(
			Change _change,
			Task _task
			);

		void DeleteAllChangeAndTaskRelations(
			Task _task
			);
	}
}
