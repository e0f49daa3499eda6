/*
 * Declares the template counterpart of the change–task relations: one template–task pair is added
 * at a time, and relations are removed per task.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeTemplateAndTaskRelationManager {
		void AddChangeTemplateAndTaskRelation(
			ChangeTemplate _changeTemplate,
			Task _task
			);

		void DeleteAllChangeTemplateAndTaskRelations(
			Task _task
			);
	}
}
