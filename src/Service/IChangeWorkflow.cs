/*
 * Declares change workflow steps that turn a request for change into a new change or attach it to
 * an existing one. It also declares queries that take a current action name and a change and list
 * the available actions or report read-only state.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeWorkflow {
		void CreateChangeFromRequestForChangeAndUpdateRequestForChange(
			RequestForChange _requestForChange,
			User _processor
			);

		void AddRequestForChangeToExistingChange(
			RequestForChange _requestForChange,
			Change _change
			);

		IList getAvailableWorkflowActions(
			string _currentAction,
			Change _change
			);

		bool isChangeReadOnly(
			string _currentAction,
			Change _currentChange
			);
	}
}
