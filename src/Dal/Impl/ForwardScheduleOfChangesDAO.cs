using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ForwardScheduleOfChangesDAO : AbstractDAO, IForwardScheduleOfChangesDAO
    {
        /// <summary>
        /// The columns of a schedule with its change and the login names of its users (alias f).
        /// </summary>
        private const string LIST = "SELECT f.tbForwardScheduleOfChanges_ID, f.boForwardScheduleOfChangesId, f.title, f.description, f.dateCreated, f.dateStart, f.dateEnd,"
                                    + " f.status, f.furtherPlanningRequired, f.isPrivate, f.tbChange_ID, ch.boChangeId, f.tbMandator_ID, f.tbUser_ID, u.loginName,"
                                    + " f.tbProcessorUser_ID, pu.loginName AS processorLoginName, f.tbCreatedByUser_ID, cu.loginName AS createdByLoginName"
                                    + " FROM tbForwardScheduleOfChanges f LEFT JOIN tbChange ch ON ch.tbChange_ID = f.tbChange_ID LEFT JOIN tbUser u ON u.tbUser_ID = f.tbUser_ID"
                                    + " LEFT JOIN tbUser pu ON pu.tbUser_ID = f.tbProcessorUser_ID LEFT JOIN tbUser cu ON cu.tbUser_ID = f.tbCreatedByUser_ID";

        /// <summary>
        /// Throws EmptyResultDataAccessException when the task belongs to no schedule.
        /// </summary>
        public ForwardScheduleOfChanges LoadByTask(Task _task)
        {
            return LoadSingle<ForwardScheduleOfChanges>("SELECT f.* FROM tbForwardScheduleOfChanges f JOIN tbForwardScheduleOfChangesAndTaskRelation r"
                                                        + " ON r.tbForwardScheduleOfChanges_ID = f.tbForwardScheduleOfChanges_ID WHERE r.tbTask_ID = @p0", _task);
        }

        public void Save(ForwardScheduleOfChanges _forwardScheduleOfChanges)
        {
            SaveObject(_forwardScheduleOfChanges);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the change has no schedule.
        /// </summary>
        public ForwardScheduleOfChanges LoadByChange(Change _currentChange)
        {
            return LoadSingle<ForwardScheduleOfChanges>("SELECT * FROM tbForwardScheduleOfChanges WHERE tbChange_ID = @p0", _currentChange);
        }

        public ForwardScheduleOfChanges LoadByBoId(string _fscBoId)
        {
            return LoadSingle<ForwardScheduleOfChanges>("SELECT * FROM tbForwardScheduleOfChanges WHERE boForwardScheduleOfChangesId = @p0", _fscBoId);
        }

        /// <summary>
        /// The schedules of the mandator that match: status (-1 does not limit), a planned period
        /// that overlaps the given one (DateTime.MinValue does not limit), a part of title or
        /// description, the business id, further planning required (false does not limit), a
        /// configuration item one of its tasks is on (0 or less does not limit), only masters (those
        /// with child schedules) when asked for; private ones only when asked for or when the user
        /// is involved in them.
        /// </summary>
        public DataTable SearchForwardScheduleOfChanges(int _status, DateTime _startDate, DateTime _endDate, string _description, string _fscBoId, bool _furtherPlanningRequired,
                                                        long _selectedConfigurationItem, bool _showOnlyMaster, bool _showPrivateCases, long _userID, string _sortColumn,
                                                        string _sortDirection, long _mandatorID)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("f.tbMandator_ID = " + filter.P(_mandatorID));
            if (_status != ChangeStatus.ALL) filter.Add("f.status = " + filter.P(_status));
            if (_startDate != DateTime.MinValue) filter.Add("f.dateEnd >= " + filter.P(_startDate));
            if (_endDate != DateTime.MinValue) filter.Add("f.dateStart <= " + filter.P(_endDate));
            if (!string.IsNullOrEmpty(_description))
            {
                string pattern = filter.P("%" + _description.Trim() + "%");
                filter.Add("(f.title ILIKE " + pattern + " OR f.description ILIKE " + pattern + ")");
            }
            if (!string.IsNullOrEmpty(_fscBoId)) filter.Add("f.boForwardScheduleOfChangesId = " + filter.P(_fscBoId.Trim()));
            if (_furtherPlanningRequired) filter.Add("f.furtherPlanningRequired = true");
            if (_selectedConfigurationItem > 0)
            {
                filter.Add("EXISTS (SELECT 1 FROM tbForwardScheduleOfChangesAndTaskRelation r JOIN tbTask t ON t.tbTask_ID = r.tbTask_ID"
                           + " WHERE r.tbForwardScheduleOfChanges_ID = f.tbForwardScheduleOfChanges_ID AND t.tbConfigurationItem_ID = " + filter.P(_selectedConfigurationItem) + ")");
            }
            if (_showOnlyMaster) filter.Add("EXISTS (SELECT 1 FROM tbForwardScheduleOfChangesRelation m WHERE m.tbMasterForwardScheduleOfChanges_ID = f.tbForwardScheduleOfChanges_ID)");
            if (!_showPrivateCases)
            {
                string user = filter.P(_userID);
                filter.Add("(f.isPrivate = false OR f.tbUser_ID = " + user + " OR f.tbProcessorUser_ID = " + user + " OR f.tbCreatedByUser_ID = " + user + ")");
            }
            return Query(filter.Sorted(LIST + filter.Where, _sortColumn, _sortDirection, "dateStart", 0), filter.Values);
        }

        public int LoadCountOfChildFSCs(long _masterFSCId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbForwardScheduleOfChangesRelation WHERE tbMasterForwardScheduleOfChanges_ID = @p0", _masterFSCId));
        }

        public int LoadCountOfMasterFSCs(long _childFSCId)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbForwardScheduleOfChangesRelation WHERE tbChildForwardScheduleOfChanges_ID = @p0", _childFSCId));
        }

        /// <summary>
        /// Counts the schedule's tasks of the status; the status -2 counts all its tasks.
        /// </summary>
        public int LoadCountOfTasksWithStatusForFSC(long _fscId, int _taskStatus)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbForwardScheduleOfChangesAndTaskRelation r JOIN tbTask t ON t.tbTask_ID = r.tbTask_ID"
                                          + " WHERE r.tbForwardScheduleOfChanges_ID = @p0 AND (@p1 = -2 OR t.status = @p1)", _fscId, _taskStatus));
        }

        public void CreateForwardScheduleOfChangesRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC)
        {
            Execute("INSERT INTO tbForwardScheduleOfChangesRelation (tbMasterForwardScheduleOfChanges_ID, tbChildForwardScheduleOfChanges_ID) VALUES (@p0, @p1)", _masterFSC, _childFSC);
        }

        public int LoadCountOfForwardScheduleOfChangesRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbForwardScheduleOfChangesRelation WHERE tbMasterForwardScheduleOfChanges_ID = @p0"
                                          + " AND tbChildForwardScheduleOfChanges_ID = @p1", _masterFSC, _childFSC));
        }

        public ForwardScheduleOfChanges LoadById(long _fscId)
        {
            return LoadById<ForwardScheduleOfChanges>(_fscId);
        }

        /// <summary>
        /// The schedules related to the schedule, each with its relation to it: "Child" for its
        /// children, "Master" for its masters.
        /// </summary>
        public DataTable SearchForwardScheduleOfChangesRelations(long _fscId, string _sortColumn, string _sortDirection)
        {
            string sql = "SELECT x.relationType, l.* FROM (SELECT 'Child' AS relationType, tbChildForwardScheduleOfChanges_ID AS id FROM tbForwardScheduleOfChangesRelation"
                         + " WHERE tbMasterForwardScheduleOfChanges_ID = @p0 UNION ALL SELECT 'Master', tbMasterForwardScheduleOfChanges_ID FROM tbForwardScheduleOfChangesRelation"
                         + " WHERE tbChildForwardScheduleOfChanges_ID = @p0) x JOIN (" + LIST + ") l ON l.tbForwardScheduleOfChanges_ID = x.id";
            return Query("SELECT * FROM (" + sql + ") q" + CaseQueryFilter.OrderBy(_sortColumn, _sortDirection, "dateStart"), _fscId);
        }
    }
}
