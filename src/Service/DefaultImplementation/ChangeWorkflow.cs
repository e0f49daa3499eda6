/*
 * Drives a change through its workflow. It turns a request for change into a new change or adds it
 * to an existing one, and it decides which user actions are offered and whether a change may be
 * edited in its current status. Collaborators arrive through write-only setters and must all be
 * set before the workflow methods run. Conversion copies the request's fields into a change, saves
 * it, re-saves each task of the request, links each task to the change, and then points the
 * request at the change. Changes in the auto category skip proposal and go straight on to a
 * forward schedule of changes through the injected forward-schedule workflow.
 */
using System;
using System.Collections;

using CalsaVel.Domain;
using CalsaVel.Data;
using System.Security.Authentication;
using System.Security.Principal;

using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
	public class ChangeWorkflow : IChangeWorkflow
	{
		#region Members

		private IChangeAndTaskRelationManager changeAndTaskRelationManager;
		private IChangeManager changeManager;
		private IForwardScheduleOfChangesWorkflow forwardScheduleOfChangesWorkflow;
		private IRequestForChangeManager requestForChangeManager;

		private ITaskManager taskManager;
		private IUserContextManager userContextManager;

		#endregion Members

		#region Properties

		public IChangeAndTaskRelationManager ChangeAndTaskRelationManager
		{
			set
			{
				changeAndTaskRelationManager = value;
			}
		}
		public IChangeManager ChangeManager
		{
			set
			{
				changeManager = value;
			}
		}
		public IForwardScheduleOfChangesWorkflow ForwardScheduleOfChangesWorkflow
		{
			set
			{
				forwardScheduleOfChangesWorkflow = value;
			}
		}
		public IRequestForChangeManager RequestForChangeManager
		{
			get
			{
				return requestForChangeManager;
			}
			set
			{
				requestForChangeManager = value;
			}
		}
		public ITaskManager TaskManager
		{
			set
			{
				taskManager = value;
			}
		}
		public IUserContextManager UserContextManager
		{
			set
			{
				userContextManager = value;
			}
		}

		#endregion Properties

		#region Implements IChangeWorkflow

		#region ScheduleOfChangesWorkflow

		/// <summary>
		/// Runs with Required propagation, so it joins an existing transaction or starts one, and
		/// every save below, including the auto-category forward schedule, happens inside it.
		/// </summary>
		[Transaction(TransactionPropagation.Required)]
		public void CreateChangeFromRequestForChangeAndUpdateRequestForChange(RequestForChange _requestForChange,
																				User _processor)
		{
			#region Create a Change and copy Data
			Change change = new Change();
			change.title = _requestForChange.title;
			change.createdByUser = _requestForChange.supervisorUser;
			change.dateCreated = DateTime.UtcNow;
			change.dateStart = _requestForChange.datePlannedBegin;
			change.dateEnd = _requestForChange.datePlannedEnd;
			change.description = _requestForChange.description;
			change.furtherPlanningRequired = _requestForChange.furtherPlanningRequired;
			change.isPrivate = _requestForChange.isPrivate;
			change.mandator = _requestForChange.mandator;
			change.supervisorUser = null; //we need to set the supervisor user after we accepted
			change.user = null;
			change.changeCategory = _requestForChange.changeCategory;
			change.notifyAlways = _requestForChange.notifyAlways;
			change.notifyOnlyOverdue = _requestForChange.notifyOnlyOverdue;
			change.emailNotification = _requestForChange.emailNotification;
			change.smsNotification = _requestForChange.smsNotification;
			change.priority = _requestForChange.priority;
			change.processorUser = _processor;

			// Auto-category requests bypass proposal: the change gets status 5 and keeps the
			// request's supervisor at once, while every other category starts as PROPOSED.
			if (_requestForChange.changeCategory.category == ChangeCategory.CATEGORY_AUTO)
			{
				change.status = 5;
				change.supervisorUser = _requestForChange.supervisorUser;
			}
			else
			{
				change.status = ChangeStatus.PROPOSED;
			}

			// The change is saved before the tasks so it already exists when the relations below
			// reference it.
			changeManager.SaveChange(change);
			#endregion Create a Change and copy Data

			#region Move Task to Change
			// Entries that are not a Task come out of the as-cast as null and are skipped.
			IList requestForChangeTasks = taskManager.GetTasksOfRequestForChange(_requestForChange);
			for (int i = 0; i < requestForChangeTasks.Count; i++)
			{
				Task archivedParentTask = requestForChangeTasks[i] as Task;
				if (archivedParentTask != null)
				{
					// Id is cleared to 0 before the first save; whatever Id the task holds after
					// that save is copied as text into boTaskId, and the second save stores that
					// value.
					archivedParentTask.Id = 0;
					taskManager.SaveTask(archivedParentTask);
					archivedParentTask.boTaskId = archivedParentTask.Id.ToString();

					taskManager.SaveTask(archivedParentTask);
					changeAndTaskRelationManager.AddChangeAndTaskRelation(change, archivedParentTask);
				}
			}
			#endregion Move Task to Change

			#region Update RequestForChange
			_requestForChange.Change = change;
			requestForChangeManager.SaveRequestForChange(_requestForChange);
			#endregion Update RequestForChange

			// Checked only after the tasks are linked and the request is saved, so the forward
			// schedule is built from a complete change; the processor passed in becomes the
			// schedule's responsible user.
			if (change.changeCategory.category == ChangeCategory.CATEGORY_AUTO)
			{
				forwardScheduleOfChangesWorkflow.CreateForwardScheduleOfChangesFromChange(change, change.processorUser);
			}
		}
		
		/// <summary>
		/// Any status other than PROPOSED throws a plain Exception before anything is loaded or
		/// saved; otherwise the request's tasks are re-saved and linked to the given change and the
		/// request is pointed at it.
		/// </summary>
		[Transaction]
		public void AddRequestForChangeToExistingChange(RequestForChange _requestForChange, Change _change)
		{
			if (_change.status != ChangeStatus.PROPOSED)
			{
				throw new Exception("It is not allowed to add request for change to an change in other status than proposed! Aborting.");
			}
			else
			{
				IList requestForChangeTasks = taskManager.GetTasksOfRequestForChange(_requestForChange);
				for (int i = 0; i < requestForChangeTasks.Count; i++)
				{
					Task archivedParentTask = requestForChangeTasks[i] as Task;
					if (archivedParentTask != null)
					{
						// Same copy-by-reset as when creating a change.
						archivedParentTask.Id = 0;
						taskManager.SaveTask(archivedParentTask);
						archivedParentTask.boTaskId = archivedParentTask.Id.ToString();
						taskManager.SaveTask(archivedParentTask);
						changeAndTaskRelationManager.AddChangeAndTaskRelation(_change, archivedParentTask);
					}
				}

				_requestForChange.Change = _change;
				requestForChangeManager.SaveRequestForChange(_requestForChange);
			}
		}

		#endregion ScheduleOfChangesWorkflow

		#region ActionRelated

		#region Availability and Readonly

		/// <summary>
		/// Builds the action names for the UI. CancelAction is always first; for ReadOnlyAction
		/// nothing else is added and the status is never checked. Otherwise the actions depend on
		/// the status: for example, status 6 yields CancelAction and BackToPoolAction, plus
		/// CloseAction when the current user is the change's assigned user or holds the
		/// Change.Manage role. Any status without a case throws.
		/// </summary>
		public IList getAvailableWorkflowActions(String _currentAction, Change _change)
		{
			IList rtnList = new ArrayList();
			rtnList.Add("CancelAction");
			if (!_currentAction.Equals("ReadOnlyAction"))
			{
				IPrincipal principal = userContextManager.CurrentPrincipal;
				// This local shadows the changeManager field and only holds the result of the
				// Change.Manage role check.
				bool changeManager = principal.IsInRole("Change.Manage");
				switch (_change.status)
				{
					case ChangeStatus.UNKNOWN:
						rtnList.Add("SaveAction");
						break;
					case ChangeStatus.PROPOSED:
						rtnList.Add("BackToPoolAndSaveAction");
						// Reject and Accept are offered only for a saved proposed change, and only
						// to holders of Change.Manage.
						if (_change.isPersistent())
						{
							if (changeManager)
							{
								rtnList.Add("RejectAction");
							}
							if (changeManager)
							{
								rtnList.Add("AcceptAction");
							}
						}
						else
						{
							rtnList.Add("CancelAction");
						}
						rtnList.Add("SaveAction");
						break;
					case 5:
						rtnList.Add("BackToPoolAction");
						break;
					case 6:
						rtnList.Add("BackToPoolAction");
						if ((_change.user != null && _change.user.Id == userContextManager.CurrentUser.Id) || principal.IsInRole("Change.Manage"))
						{
							rtnList.Add("CloseAction");
						}
						break;
					case 7:
						rtnList.Add("BackToPoolAction");
						break;
					case ChangeStatus.APPROVED:
						rtnList.Add("BackToPoolAction");
						break;
					case 8:
						rtnList.Add("BackToPoolAction");
						break;
					default:
						throw new Exception("An unknown status was supplied for request for change with id: " + _change.Id + " and status: " + _change.status);
				}
			}

			return rtnList;
		}

		/// <summary>
		/// A change is read-only under ReadOnlyAction or in any status other than UNKNOWN and
		/// PROPOSED; for example, a PROPOSED change under SaveAction is editable, and an APPROVED
		/// one is not.
		/// </summary>
		public bool isChangeReadOnly(String _currentAction, Change _currentChange)
		{
			bool rtnIsChangeReadOnly = false;
			if (_currentAction.Equals("ReadOnlyAction") || (_currentChange.status != ChangeStatus.UNKNOWN &&
															_currentChange.status != ChangeStatus.PROPOSED))
			{
				rtnIsChangeReadOnly = true;
			}

			return rtnIsChangeReadOnly;
		}

		#endregion Availability and Readonly

		#endregion ActionRelated

		#endregion Implements IChangeWorkflow
	}
}
