/*
 * Declares the ForwardScheduleOfChanges service. Schedules can be looked up by task, change,
 * business id or numeric id, saved, and searched into a filtered DataTable. Counts cover child and
 * master schedules and tasks in several states. Master-child relationships can be added, checked
 * and listed.
 */
using System;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IForwardScheduleOfChangesManager.
    /// </summary>
    public interface IForwardScheduleOfChangesManager
    {

        ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Task _task);
        ForwardScheduleOfChanges GetForwardScheduleOfChangesByChange(Change _currentChange);
        /// <summary>
        /// Filters by a status int, a date range, description, business id, further-planning flag,
        /// configuration item id, master-only and private-case flags and a user id, with sort
        /// column and direction last.
        /// </summary>
        DataTable SearchForwardScheduleOfChanges(int _status,
            DateTime _startDate, DateTime _endDate,
            string _description, string _fscBoId, bool _furtherPlanningRequired,
            long _selectedConfigurationItem, bool _showOnlyMaster, bool _showPrivateCases, long _userID,
            string _sortColumn, string _sortDirection);
        int GetCountOfChildFSCs(long _masterFSCId);
        int GetCountOfMasterFSCs(long _childFSCId);
        int GetCountOfTasksCompletedForFSC(long _FSCId);
        int GetCountOfTasksCompletedOrSynchronizedForFSC(long _FSCId);
        int GetCountOfTasksForFSC(long _FSCId);
        /// <summary>
        /// The child is identified by its business id string, while the master is passed as an
        /// object.
        /// </summary>
        void AddRelationShip(ForwardScheduleOfChanges _masterFSC, string _childFSCBoId);
        ForwardScheduleOfChanges GetForwardScheduleOfChangesByBoId(string _boId);
        bool AreForwardScheduleOfChangesRelated(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC);
        ForwardScheduleOfChanges GetForwardScheduleOfChangesById(long _fscId);
        DataTable SearchForwardScheduleOfChangesRelations(long _fscId, string _sortColumn,
                                                                 string _sortDirection);
        void SaveForwardScheduleOfChanges(ForwardScheduleOfChanges _fsc);
    }
}
