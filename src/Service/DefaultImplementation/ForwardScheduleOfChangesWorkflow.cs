/*
 * Builds forward schedules of changes from changes and saves edits to existing schedules. Creation
 * copies a change's fields into a new schedule, records history, links the change's persisted
 * tasks, hands the schedule and tasks to the communication manager and re-saves the tasks. Saving
 * an existing schedule compares its status with the stored one; a move to status 4, 5 or 6 pushes
 * a matching status and the schedule's dates onto the change and its requests for change. Every
 * save writes a history entry, and a status change writes one more. Collaborators arrive through
 * write-only setters and must be set beforehand.
 */
using System;
using System.Collections;

using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;

using Spring.Transaction;
using Spring.Transaction.Interceptor;

using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	public class ForwardScheduleOfChangesWorkflow : IForwardScheduleOfChangesWorkflow
	{
		#region Members

		private IChangeManager changeManager;
		private ICommunicationManager communicationManager;
		private IRequestForChangeManager requestForChangeManager;

		private IForwardScheduleOfChangesAndTaskRelationManager forwardScheduleOfChangesAndTaskRelationManager;
		private IForwardScheduleOfChangesManager forwardScheduleOfChangesManager;
		private IForwardScheduleOfChangesHistoryEntryManager forwardScheduleOfChangesHistoryEntryManager;

		private ITaskManager taskManager;

		/// <summary>
		/// One logger for the class, used here only to record failed notifications.
		/// </summary>
		private readonly ILog log = LogManager.GetLogger(typeof(ForwardScheduleOfChangesWorkflow));

		#endregion Members

		#region Properties

		public IChangeManager ChangeManager
		{
			set
			{
				changeManager = value;
			}
		}
		public ICommunicationManager CommunicationManager
		{
			set
			{
				communicationManager = value;
			}
		}
		public IRequestForChangeManager RequestForChangeManager
		{
			set
			{
				requestForChangeManager = value;
			}
		}

		public IForwardScheduleOfChangesAndTaskRelationManager ForwardScheduleOfChangesAndTaskRelationManager
		{
			set
			{
				forwardScheduleOfChangesAndTaskRelationManager = value;
			}
		}
		public IForwardScheduleOfChangesManager ForwardScheduleOfChangesManager
		{
			set
			{
				forwardScheduleOfChangesManager = value;
			}
		}
		public IForwardScheduleOfChangesHistoryEntryManager ForwardScheduleOfChangesHistoryEntryManager
		{
			set
			{
				forwardScheduleOfChangesHistoryEntryManager = value;
			}
		}

		public ITaskManager TaskManager
		{
			set
			{
				taskManager = value;
			}
		}

		#endregion Properties

		#region Implements IForwardScheduleOfChangesWorkflow

		[Transaction]
		public void SaveForwardScheduleOfChange(ForwardScheduleOfChanges _fsc)
		{
			// Captured before the save so the decision reflects whether the schedule was new on
			// entry.
			bool isForwardScheduleOfChangesNew = !_fsc.isPersistent();
			// Placeholder for a new schedule; it is never compared, because the status check below
			// requires an existing schedule.
			ForwardScheduleOfChanges oldForwardScheduleOfChanges = new ForwardScheduleOfChanges();

			if (!isForwardScheduleOfChangesNew)
			{
				// The stored copy is loaded before saving so its status can be compared with the
				// incoming one.
				oldForwardScheduleOfChanges = forwardScheduleOfChangesManager.GetForwardScheduleOfChangesById(_fsc.Id);
			}
			
			forwardScheduleOfChangesManager.SaveForwardScheduleOfChanges(_fsc);
			
			if (!isForwardScheduleOfChangesNew && _fsc.status != oldForwardScheduleOfChanges.status)
			{
				// Example: a stored schedule at status 9 saved with status 4 sets the change to
				// status 5, and saved with status 6 it sets the change to 6; any other new status
				// only adds the status-changed history entry.
				if (_fsc.status == 5
					|| _fsc.status == 4
					|| _fsc.status == 6)
				{
					#region Update Change and RFCs
					Change change = _fsc.change;
					change.user = null; //the change is still with its original processor or supervisor;

					if (_fsc.status == 5 || _fsc.status == 4)
					{
						change.status = 5;
					}
					else
					{
						change.status = 6;
					}
					change.dateStart = _fsc.dateStart;
					change.dateEnd = _fsc.dateEnd;

					changeManager.SaveChange(change);
					
					// Every request for change linked to the change gets status 3 and the change's
					// new dates.
					IList requestForChangeList = requestForChangeManager.GetByChangeId(_fsc.change.Id);
					foreach (RequestForChange requestForChange in requestForChangeList)
					{
						requestForChange.status = 3;
						requestForChange.dateStart = change.dateStart;
						requestForChange.dateEnd = change.dateEnd;
						requestForChange.user = null; //the rfc is still with its original processor or supervisor;
						requestForChangeManager.SaveRequestForChange(requestForChange);
					}
					#endregion Update Change and RFCs
				}

				forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesStatusChanged(_fsc);
			}

			// Written on every save, whether the schedule is new or existing.
			forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesSaved(_fsc);
		}

		/// <summary>
		/// The releaser becomes the change's supervisor before delegating; because the new
		/// schedule's creator is taken from the supervisor, the releaser is recorded as its
		/// creator.
		/// </summary>
		[Transaction(TransactionPropagation.Required)]
		public long CreateForwardScheduleOfChangesFromChangeAndSetChangeToApproved(Change _change,
							User _changeReleaser, User _fscResponsible)
		{
			#region Set Change to Approved, create FSC, move tasks into FSC
			_change.status = ChangeStatus.APPROVED;
			_change.supervisorUser = _changeReleaser;
			changeManager.SaveChange(_change);

			return CreateForwardScheduleOfChangesFromChange(_change, _fscResponsible);
			#endregion Set Change to Approved, create FSC, move tasks into FSC
		}

		[Transaction(TransactionPropagation.Required)]
		public long CreateForwardScheduleOfChangesFromChange(Change _change, User _fscResponsible)
		{
			#region Send Notification
			// A failure of this exception type is only logged, so the schedule is still created;
			// other exceptions propagate.
			try
			{
				communicationManager.SendNotificationToProcessorUserAboutChangeAccepted(_change);
			}
			catch (SendNotificationException sne)
			{
				log.Error("SendNotificationToProcessorUserAboutChangeAccepted failed during OnResponsibleSelected", sne);
			}
			#endregion Send Notification

			#region Create FSC
			ForwardScheduleOfChanges forwardScheduleOfChange = new ForwardScheduleOfChanges();
			forwardScheduleOfChange.title = _change.title;
			forwardScheduleOfChange.change = _change;
			forwardScheduleOfChange.createdByUser = _change.supervisorUser;
			forwardScheduleOfChange.dateCreated = DateTime.UtcNow;
			forwardScheduleOfChange.dateEnd = _change.dateEnd;
			forwardScheduleOfChange.dateStart = _change.dateStart;
			forwardScheduleOfChange.description = _change.description;
			forwardScheduleOfChange.furtherPlanningRequired = _change.furtherPlanningRequired;
			forwardScheduleOfChange.isPrivate = _change.isPrivate;
			forwardScheduleOfChange.mandator = _change.mandator;
			forwardScheduleOfChange.notifyAlways = _change.notifyAlways;
			forwardScheduleOfChange.notifyOnlyOverdue = _change.notifyOnlyOverdue;
			forwardScheduleOfChange.emailNotification = _change.emailNotification;
			forwardScheduleOfChange.smsNotification = _change.smsNotification;
			// Auto-category changes produce a schedule at status 5 and all others one at status 9;
			// only status 5 adds a status-changed history entry after the created entry.
			forwardScheduleOfChange.status = _change.changeCategory.category == ChangeCategory.CATEGORY_AUTO ? 5 :
				9;
			forwardScheduleOfChange.processorUser = _fscResponsible;

			forwardScheduleOfChangesManager.SaveForwardScheduleOfChanges(forwardScheduleOfChange);

			forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesCreated(forwardScheduleOfChange);

			if (forwardScheduleOfChange.status == 5)
			{
				forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesStatusChanged(forwardScheduleOfChange);
			}
			#endregion Create FSC

			#region Create Relationen to Tasks (and Move Hierarchy to new FSC)
			IList archivedParentTasks = taskManager.GetTasksOfChange(_change);

			for (int i = 0; i < archivedParentTasks.Count; i++)
			{
				Task archivedParentTask = (Task)archivedParentTasks[i];

				// Only persisted tasks get a relation to the schedule, but the full list goes to
				// the communication manager and is re-saved below. The direct cast throws if an
				// entry is not a Task.
				if (archivedParentTask.isPersistent())
				{
					forwardScheduleOfChangesAndTaskRelationManager.AddForwardScheduleOfChangesAndTaskRelation(forwardScheduleOfChange, archivedParentTask);
				}
			}
			#endregion Create Relationen to Tasks (and Move Hierarchy to new FSC)

			#region Send Notification to BackOffice
			communicationManager.SendForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(forwardScheduleOfChange, archivedParentTasks);
			#endregion Send Notification to BackOffice

			// Tasks are saved after the communication call so any changes it made to them are
			// stored.
			for (int i = 0; i < archivedParentTasks.Count; i++)
			{
				Task archivedParentTask = archivedParentTasks[i] as Task;
				taskManager.SaveTask(archivedParentTask);
			}

			// The Id is read after the schedule was saved above.
			return forwardScheduleOfChange.Id;
		}

		#endregion Implements IForwardScheduleOfChangesWorkflow
	}
}
