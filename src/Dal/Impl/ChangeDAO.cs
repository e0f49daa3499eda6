/*
 * Loads and saves changes, finds the change a task belongs to, lists the changes of a release, and
 * produces two listing tables built on the shared LIST select. Both listings start a
 * CaseQueryFilter, add the mandator condition and bind values in the order they are added. They
 * then wrap LIST plus the WHERE clause so it can be sorted by any of its output columns, with
 * dateCreated as the default.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    public class ChangeDAO : AbstractDAO, IChangeDAO
    {
        /// <summary>
        /// The columns of a change with its category, release and the login names of its users
        /// (alias ch).
        /// </summary>
        private const string LIST = "SELECT ch.tbChange_ID, ch.boChangeId, ch.title, ch.description, ch.dateCreated, ch.dateStart, ch.dateEnd, ch.status, ch.priority,"
                                    + " ch.furtherPlanningRequired, ch.isPrivate, ch.tbChangeCategory_ID, cc.category, ch.tbRelease_ID, rl.boReleaseId, ch.tbMandator_ID,"
                                    + " ch.tbUser_ID, u.loginName, ch.tbCreatedByUser_ID, cu.loginName AS createdByLoginName, ch.tbSupervisorUser_ID, su.loginName AS supervisorLoginName,"
                                    + " ch.tbProcessorUser_ID, pu.loginName AS processorLoginName"
                                    + " FROM tbChange ch LEFT JOIN tbChangeCategory cc ON cc.tbChangeCategory_ID = ch.tbChangeCategory_ID"
                                    + " LEFT JOIN tbRelease rl ON rl.tbRelease_ID = ch.tbRelease_ID LEFT JOIN tbUser u ON u.tbUser_ID = ch.tbUser_ID"
                                    + " LEFT JOIN tbUser cu ON cu.tbUser_ID = ch.tbCreatedByUser_ID LEFT JOIN tbUser su ON su.tbUser_ID = ch.tbSupervisorUser_ID"
                                    + " LEFT JOIN tbUser pu ON pu.tbUser_ID = ch.tbProcessorUser_ID";

        public Change LoadById(long _id)
        {
            return LoadById<Change>(_id);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the task belongs to no change.
        /// </summary>
        public Change LoadByTaskId(long _taskId)
        {
            return LoadSingle<Change>("SELECT ch.* FROM tbChange ch JOIN tbChangeAndTaskRelation t ON t.tbChange_ID = ch.tbChange_ID WHERE t.tbTask_ID = @p0", _taskId);
        }

        public void Save(Change _change)
        {
            SaveObject(_change);
        }

        /// <summary>
        /// The changes of the mandator that match the search parameters; private ones only when
        /// asked for or when the user is involved in them.
        /// </summary>
        public DataTable LoadChanges(ChangeSearchParams _params, Boolean _showPrivateChanges, Int64 _tbUserId, long _tbMandatorId)
        {
            // The search parameters' conditions come first, so the mandator value takes the next
            // parameter number after theirs.
            CaseQueryFilter filter = RequestForChangeDAO.RfCAndChangeFilter("ch", "boChangeId", _params);
            filter.Add("ch.tbMandator_ID = " + filter.P(_tbMandatorId));
            if (!_showPrivateChanges)
            {
                // One value is bound and its name reused in all four comparisons, so a private
                // change stays visible to a user who is its user, creator, supervisor or
                // processor.
                string user = filter.P(_tbUserId);
                filter.Add("(ch.isPrivate = false OR ch.tbUser_ID = " + user + " OR ch.tbCreatedByUser_ID = " + user + " OR ch.tbSupervisorUser_ID = " + user + " OR ch.tbProcessorUser_ID = " + user + ")");
            }
            // Where is read only after every condition has been added; the sort column and
            // direction come from the search parameters.
            return Query(filter.Sorted(LIST + filter.Where, _params.SortColumn, _params.SortDirection, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// The changes of the mandator created in the period.
        /// </summary>
        public DataTable LoadChangesData(DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, Boolean _prepareForDisplay, Int64 _tbMandatorID)
        {
            // Numbering gives WHERE ch.dateCreated >= @p0 AND ch.dateCreated <= @p1 AND
            // ch.tbMandator_ID = @p2, and no LIMIT is added because top is 0.
            CaseQueryFilter filter = new CaseQueryFilter().Period("ch.dateCreated", _startDate, _endDate);
            filter.Add("ch.tbMandator_ID = " + filter.P(_tbMandatorID));
            return Query(filter.Sorted(LIST + filter.Where, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }

        public IList GetChangesByRelease(long _releaseID)
        {
            // The changes of the release are returned in no defined order.
            return LoadCollection<Change>("SELECT * FROM tbChange WHERE tbRelease_ID = @p0", _releaseID);
        }
    }
}
