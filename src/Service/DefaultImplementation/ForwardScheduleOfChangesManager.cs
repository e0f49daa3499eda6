using System;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using System.Data;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Default implementation of the <see cref="IForwardScheduleOfChangesManager"/> interface.
	/// </summary>
	public class ForwardScheduleOfChangesManager : IForwardScheduleOfChangesManager
	{
		/// <summary>
		/// Holds the forwardScheduleOfChangesDAO.
		/// </summary>
		private IForwardScheduleOfChangesDAO forwardScheduleOfChangesDAO;
		
		/// <summary>
		/// Both collaborators are injected by Spring.NET; userContextManager supplies the mandator
		/// for searches.
		/// </summary>
		private IForwardScheduleOfChangesHistoryEntryManager forwardScheduleOfChangesHistoryEntryManager;
		private IUserContextManager userContextManager;

		public IForwardScheduleOfChangesDAO ForwardScheduleOfChangesDAO
		{
			set { forwardScheduleOfChangesDAO = value; }
		}

		public IForwardScheduleOfChangesHistoryEntryManager ForwardScheduleOfChangesHistoryEntryManager
		{
			set { forwardScheduleOfChangesHistoryEntryManager = value; }
		}

		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}

		/// <summary>
		/// Loads a <see cref="ForwardScheduleOfChanges"/> by its task id.
		/// </summary>
		/// <param name="_task">The task.</param>
		/// <returns>
		/// the <see cref="ForwardScheduleOfChanges"/> or null if no such <see cref="ForwardScheduleOfChanges"/> exists
		/// </returns>
        public ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Task _task)
        {
            return this.forwardScheduleOfChangesDAO.LoadByTask(_task);
        }

		/// <summary>
		/// Loads a <see cref="ForwardScheduleOfChanges"/> by its change.
		/// </summary>
		/// <param name="_currentChange">The change.</param>
		/// <returns>
		/// the <see cref="ForwardScheduleOfChanges"/> or null if no such <see cref="ForwardScheduleOfChanges"/> exists
		/// </returns>
        public ForwardScheduleOfChanges GetForwardScheduleOfChangesByChange(Change _currentChange)
        {
            return this.forwardScheduleOfChangesDAO.LoadByChange(_currentChange);
        }
        
        public DataTable SearchForwardScheduleOfChanges(int _status,
		                                                DateTime _startDate, 
		                                                DateTime _endDate,
		                                                string _description,
		                                                string _fscBoId,
                                                        bool _furtherPlanningRequired,
		                                                long _selectedConfigurationItem,
                                                        bool _showOnlyMaster,
                                                        bool _showPrivateCases,
		                                                long _userID,
                                                        string _sortColumn, 
                                                        string _sortDirection)
        {
            // The caller passes a user id, but the mandator always comes from the current user's
            // current role, so searches never cross mandators.
            long _mandatorID = userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable _fscSearchResult = forwardScheduleOfChangesDAO.SearchForwardScheduleOfChanges(_status,
                                                                          _startDate,
                                                                          _endDate,
                                                                          _description,
                                                                          _fscBoId,
                                                                          _furtherPlanningRequired,
                                                                          _selectedConfigurationItem,
                                                                          _showOnlyMaster,
                                                                          _showPrivateCases,
                                                                          _userID,
                                                                          _sortColumn, 
                                                                          _sortDirection, _mandatorID);

            return _fscSearchResult;
        }
        
        /// <summary>
        /// forwards the call for the loading of the count of the child fsc's
        /// technical reason, communication with DAO
        /// </summary>
        /// <param name="_masterFSCId"></param>
        /// <returns></returns>
        public int GetCountOfChildFSCs( long _masterFSCId )
        {
            return forwardScheduleOfChangesDAO.LoadCountOfChildFSCs(_masterFSCId);
        }

        /// <summary>
        /// forwards the call for the loading of the count of the master fsc's
        /// technical reason, communication with DAO
        /// </summary>
        /// <param name="_childFSCId"></param>
        /// <returns></returns>
        public int GetCountOfMasterFSCs( long _childFSCId )
        {
            return forwardScheduleOfChangesDAO.LoadCountOfMasterFSCs(_childFSCId);
        }
        
        /// <summary>
        /// forwards the call for the loading of the count of the completed tasks in the fsc
        /// technical reason, communication with DAO
        /// </summary>
        /// <param name="_FSCId"></param>
        /// <returns></returns>
        public int GetCountOfTasksCompletedForFSC(long _FSCId)
        {
            // Status 1 is counted here as completed; GetCountOfTasksCompletedOrSynchronizedForFSC
            // adds status 3 to it.
            return forwardScheduleOfChangesDAO.LoadCountOfTasksWithStatusForFSC(_FSCId, 1);
        }
        
        /// <summary>
        /// forwards the call for the loading of the count of the tasks in the fsc
        /// technical reason, communication with DAO
        /// </summary>
        /// <param name="_FSCId"></param>
        /// <returns></returns>
        public int GetCountOfTasksForFSC(long _FSCId)
        {
            // Status -2 is passed instead of a real task status so the DAO returns the count of
            // all tasks; the value is a DAO convention, not a task status.
            return forwardScheduleOfChangesDAO.LoadCountOfTasksWithStatusForFSC(_FSCId, -2);
        }
        
        /// <summary>
        /// Adds the relation ship between the given master fsc and the child fsc with the given boID
        /// </summary>
        /// <param name="_masterFSC"></param>
        /// <param name="_childFSCBoId"></param>
        public void AddRelationShip(ForwardScheduleOfChanges _masterFSC, string _childFSCBoId)
        {
            // The child is resolved by its boId; the relation and the two history entries are then
            // written in that order, and this method has no transaction attribute of its own.
            ForwardScheduleOfChanges _childFSC = forwardScheduleOfChangesDAO.LoadByBoId(_childFSCBoId);
            this.forwardScheduleOfChangesDAO.CreateForwardScheduleOfChangesRelation(_masterFSC, _childFSC);
            // Writes one entry on the master and one on the child, each naming the other's boId.
            this.forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntriesForRelation(_masterFSC, _childFSC);
        }
        
        /// <summary>
        /// Finds a forward schedule of changes via its boId.
        /// </summary>
        /// <param name="_boId"></param>
        /// <returns></returns>
        public ForwardScheduleOfChanges GetForwardScheduleOfChangesByBoId(string _boId)
        {
            ForwardScheduleOfChanges _fsc = forwardScheduleOfChangesDAO.LoadByBoId(_boId);
            return _fsc;
        }

        /// <summary>
        /// Determines whether the given FSCs are in a relationship.
        /// </summary>
        /// <param name="_masterFSC">The master FSC.</param>
        /// <param name="_childFSC">The child FSC.</param>
        /// <returns>
        ///     <c>true</c> if [is relationship between FSCs] [the specified _master FSC]; otherwise, <c>false</c>.
        /// </returns>
        public bool AreForwardScheduleOfChangesRelated(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC)
        {
            int _countOfRelations = forwardScheduleOfChangesDAO.LoadCountOfForwardScheduleOfChangesRelation(_masterFSC, _childFSC);
            // Any nonzero count, including more than one duplicate relation, counts as related.
            return _countOfRelations != 0;
        }

        /// <summary>
        /// Loads the count of  completed tasks inthe fsc.
        /// </summary>
        /// <param name="_FSCId">The _FSC id.</param>
        /// <returns></returns>
        public int GetCountOfTasksCompletedOrSynchronizedForFSC(long _FSCId)
        {
            // Completed (status 1) and synchronized (status 3) counts are added, e.g. 2 completed
            // and 1 synchronized give 3.
            int _countCompliated = forwardScheduleOfChangesDAO.LoadCountOfTasksWithStatusForFSC(_FSCId, 1);
            _countCompliated += forwardScheduleOfChangesDAO.LoadCountOfTasksWithStatusForFSC(_FSCId, 3);
            return _countCompliated;
        }

        public ForwardScheduleOfChanges GetForwardScheduleOfChangesById(long _fscId)
        {
            return forwardScheduleOfChangesDAO.LoadById(_fscId);
        }

        public DataTable SearchForwardScheduleOfChangesRelations(long _fscId, string _sortColumn, string _sortDirection)
        {
            return forwardScheduleOfChangesDAO.SearchForwardScheduleOfChangesRelations(_fscId, _sortColumn, _sortDirection);
        }
        
        /// <summary>
        /// Saves the forward schedule of changes to the database.
        /// </summary>
        /// <param name="_fsc">The forward schedule of changes.</param>
        [Spring.Transaction.Interceptor.Transaction(Spring.Transaction.TransactionPropagation.Required)]
        public void SaveForwardScheduleOfChanges(ForwardScheduleOfChanges _fsc)
        {
            // Newness must be read before the first save, because saving makes the schedule
            // persistent.
            bool _createBoId = !_fsc.isPersistent();
            forwardScheduleOfChangesDAO.Save(_fsc);

            if (_createBoId)
            {
                // The boId is the generated database id as text, available only after the first
                // save, so a second save stores it; e.g. id 17 gives "17".
                _fsc.boForwardScheduleOfChangesId = _fsc.Id.ToString();
                forwardScheduleOfChangesDAO.Save(_fsc);
            }
        }
        
    }
}
