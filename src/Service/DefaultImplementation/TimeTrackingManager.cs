/*
 * Stores and queries time tracking entries through an injected DAO, using the injected user
 * context for the current user. Saving a new entry stamps its creation time in UTC and its creator
 * before the DAO call, while edits keep their original stamps; the raw export scopes its query to
 * the current user's mandator.
 */
using System;
using System.Data;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TimeTrackingManager : ITimeTrackingManager
	{
		private ITimeTrackingDAO timeTrackingDAO;

		private IUserContextManager userContextManager;


		public ITimeTrackingDAO TimeTrackingDAO
		{
			set{timeTrackingDAO = value;}
		}

		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}

		public TimeTracking GetTimeTracking(long _id)
		{
			return timeTrackingDAO.LoadTimeTracking(_id);
		}

		public DataTable GetRawDataExportTimeTracking(IList _currentAndSubCategoryIdList, bool _showPrivate,
                                                    DateTime _startDate, DateTime _endDate, 
                                                    string _column, string _direction,
                                                    Hashtable _treeBranches,
                                                    bool _prepareForUI)
		{
			// Requires a current user with a role and mandator; callers cannot choose a different
			// mandator.
			var currentMandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable retVal = timeTrackingDAO.GetRawDataExportTimeTracking(_currentAndSubCategoryIdList,
                                                                            _showPrivate, _startDate, _endDate, 
                                                                            currentMandatorId,
                                                                            _column, _direction,
                                                                            _treeBranches,
                                                                            _prepareForUI);

			return retVal;
		}

		public DataTable GetTimeTrackingForCase(Case _supportCase)
		{
			return timeTrackingDAO.LoadTimeTrackingForCase(_supportCase);
		}

		/// <summary>
		/// The total is computed by the DAO from stored entries, so it reflects a change only when
		/// called after Save or Delete.
		/// </summary>
		public int CalculateNewTimeTrackingTotal(Case _supportCase)
		{
			return timeTrackingDAO.CalculateNewTimeTrackingTotal(_supportCase);
		}

		public void Save(TimeTracking _timeTracking)
		{
			// Only entries not yet persisted get the stamps, so updating an existing entry never
			// overwrites who created it or when.
			if(!_timeTracking.isPersistent())
			{
				_timeTracking.DateCreated = DateTime.UtcNow;
				_timeTracking.CreatedByUser = userContextManager.CurrentUser;
			}
			timeTrackingDAO.Save(_timeTracking);
		}

		public void Delete(TimeTracking _timeTracking)
		{
			timeTrackingDAO.Delete(_timeTracking);
		}
	}
}
