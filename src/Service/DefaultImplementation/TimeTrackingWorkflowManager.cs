/*
 * Wraps time tracking saves and deletes in one transaction together with the matching case history
 * entry and a recomputed time total on the case. Each operation writes the entry first, then logs
 * history, then recalculates the total from storage and stores it on the case.
 */
using System;
using log4net;
using Spring.Transaction.Interceptor;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TimeTrackingWorkflowManager : ITimeTrackingWorkflowManager
	{
		private ITimeTrackingManager timeTrackingManager;
		private ICaseHistoryEntryManager caseHistoryEntryManager;
		private ICaseManager caseManager;

		public ITimeTrackingManager TimeTrackingManager
		{
			set { timeTrackingManager = value; }
		}

		public ICaseHistoryEntryManager CaseHistoryEntryManager
		{
			set { caseHistoryEntryManager = value; }
		}
		
		public ICaseManager CaseManager
		{
			set { caseManager = value; }
		}

		#region ITimeTrackingWorkflowManager Members

		/// <summary>
		/// A SendNotificationException thrown inside does not roll back the transaction, so the
		/// saved entry and history stay committed.
		/// </summary>
		[Transaction(NoRollbackFor=new Type[]{typeof(SendNotificationException)})]
		public void SaveTimeTracking(TimeTracking _timeTracking)
		{
			// Captured before Save, which persists the entry, so the added or modified history
			// entry is chosen from the state on entry.
			bool getsAdded = !_timeTracking.isPersistent();

			timeTrackingManager.Save(_timeTracking);
			
			if(getsAdded)
			{
				caseHistoryEntryManager.CreateHistoryEntryOnTimeTrackingAdded(_timeTracking);
			}
			else
			{
				caseHistoryEntryManager.CreateHistoryEntryOnTimeTrackingModified(_timeTracking);
			}

			int newTimeTrackingTotal = timeTrackingManager.CalculateNewTimeTrackingTotal(_timeTracking.SupportCase);
			caseManager.SetTimeTrackingTotal(_timeTracking.SupportCase,newTimeTrackingTotal);

		}
		
		[Transaction(NoRollbackFor=new Type[]{typeof(SendNotificationException)})]
		public void DeleteTimeTracking(TimeTracking _timeTracking)
		{
			timeTrackingManager.Delete(_timeTracking);

			caseHistoryEntryManager.CreateHistoryEntryOnTimeTrackingDeleted(_timeTracking);

			int newTimeTrackingTotal = timeTrackingManager.CalculateNewTimeTrackingTotal(_timeTracking.SupportCase);
			caseManager.SetTimeTrackingTotal(_timeTracking.SupportCase,newTimeTrackingTotal);
		}
		#endregion
	}
}
