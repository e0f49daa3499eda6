/*
 * Declares one operation that deletes a change template together with its tasks.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeTemplateWorkflowManager {
		void DeleteChangeTemplateAndTasks(
			ChangeTemplate _changeTemplate
			);
	}
}
