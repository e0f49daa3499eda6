using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    public class RequestForChangeDAO : AbstractDAO, IRequestForChangeDAO
    {
        /// <summary>
        /// The columns of a request for change with its category, change, release, case and the
        /// login names of its users (alias r).
        /// </summary>
        private const string LIST = "SELECT r.tbRequestForChange_ID, r.boRequestForChangeId, r.title, r.description, r.cause, r.dateCreated, r.dateStart, r.dateEnd,"
                                    + " r.status, r.furtherPlanningRequired, r.isPrivate, r.urgency, r.priority, r.datePlannedBegin, r.datePlannedEnd, r.tbChangeCategory_ID,"
                                    + " cc.category, r.tbChange_ID, ch.boChangeId, r.tbRelease_ID, rl.boReleaseId, r.tbSupportCase_ID, c.boSupportCaseId, r.tbMandator_ID,"
                                    + " r.tbUser_ID, u.loginName, r.tbCreatedByUser_ID, cu.loginName AS createdByLoginName, r.tbSupervisorUser_ID, su.loginName AS supervisorLoginName,"
                                    + " r.tbProcessorUser_ID, pu.loginName AS processorLoginName"
                                    + " FROM tbRequestForChange r LEFT JOIN tbChangeCategory cc ON cc.tbChangeCategory_ID = r.tbChangeCategory_ID"
                                    + " LEFT JOIN tbChange ch ON ch.tbChange_ID = r.tbChange_ID LEFT JOIN tbRelease rl ON rl.tbRelease_ID = r.tbRelease_ID"
                                    + " LEFT JOIN tbSupportCase c ON c.tbSupportCase_ID = r.tbSupportCase_ID LEFT JOIN tbUser u ON u.tbUser_ID = r.tbUser_ID"
                                    + " LEFT JOIN tbUser cu ON cu.tbUser_ID = r.tbCreatedByUser_ID LEFT JOIN tbUser su ON su.tbUser_ID = r.tbSupervisorUser_ID"
                                    + " LEFT JOIN tbUser pu ON pu.tbUser_ID = r.tbProcessorUser_ID";

        public RequestForChange LoadById(long _id)
        {
            return LoadById<RequestForChange>(_id);
        }

        public RequestForChange LoadByCaseId(long _id)
        {
            return LoadSingle<RequestForChange>("SELECT * FROM tbRequestForChange WHERE tbSupportCase_ID = @p0", _id);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the task belongs to no request for change.
        /// </summary>
        public RequestForChange LoadByTaskId(long _taskId)
        {
            return LoadSingle<RequestForChange>("SELECT r.* FROM tbRequestForChange r JOIN tbRequestForChangeAndTaskRelation t ON t.tbRequestForChange_ID = r.tbRequestForChange_ID"
                                                + " WHERE t.tbTask_ID = @p0", _taskId);
        }

        public void Save(RequestForChange _requestForChange)
        {
            SaveObject(_requestForChange);
        }

        /// <summary>
        /// The requests of the mandator that match the search parameters; private ones only when
        /// asked for or when the user is involved in them.
        /// </summary>
        public DataTable SearchRequestsForChange(RequestForChangeSearchParams _params, bool _showPrivateRFCs, long _tbUserId, long _tbMandatorId)
        {
            CaseQueryFilter filter = RfCAndChangeFilter("r", "boRequestForChangeId", _params);
            filter.Add("r.tbMandator_ID = " + filter.P(_tbMandatorId));
            if (!_showPrivateRFCs)
            {
                string user = filter.P(_tbUserId);
                filter.Add("(r.isPrivate = false OR r.tbUser_ID = " + user + " OR r.tbCreatedByUser_ID = " + user + " OR r.tbSupervisorUser_ID = " + user + " OR r.tbProcessorUser_ID = " + user + ")");
            }
            return Query(filter.Sorted(LIST + filter.Where, _params.SortColumn, _params.SortDirection, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// The conditions of the search parameters on a request for change or change of the alias:
        /// release (RfCAndChangeSearchParams.noRelease does not limit), title part, status (-1 does
        /// not limit), business id, and a period that the planned dates (start and end) lie in
        /// (DateTime.MinValue does not limit).
        /// </summary>
        internal static CaseQueryFilter RfCAndChangeFilter(string _alias, string _boIdColumn, RfCAndChangeSearchParams _params)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            if (_params.ReleaseID != RfCAndChangeSearchParams.noRelease) filter.Add(_alias + ".tbRelease_ID = " + filter.P(_params.ReleaseID));
            if (!string.IsNullOrEmpty(_params.Title)) filter.Add(_alias + ".title ILIKE " + filter.P("%" + _params.Title.Trim() + "%"));
            if (_params.Status != -1) filter.Add(_alias + ".status = " + filter.P(_params.Status));
            if (!string.IsNullOrEmpty(_params.BoId)) filter.Add(_alias + "." + _boIdColumn + " = " + filter.P(_params.BoId.Trim()));
            if (_params.StartDate != DateTime.MinValue) filter.Add(_alias + ".dateStart >= " + filter.P(_params.StartDate));
            if (_params.EndDate != DateTime.MinValue) filter.Add(_alias + ".dateEnd <= " + filter.P(_params.EndDate));
            return filter;
        }

        public void unassignUserFromRequestsForChange(User _user)
        {
            Execute("UPDATE tbRequestForChange SET tbUser_ID = NULL WHERE tbUser_ID = @p0", _user);
        }

        /// <summary>
        /// Counts the requests of the problem that are neither closed nor deleted.
        /// </summary>
        public int LoadNumberUnclosedRequestsForChangeByProblem(Problem _problem)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbRequestForChange WHERE tbSupportCase_ID = @p0 AND status <> @p1 AND status <> @p2",
                                          _problem, ChangeStatus.CLOSED, ChangeStatus.DELETED));
        }

        public void RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(long[] _requestForChangeIds)
        {
            Execute("UPDATE tbRequestForChange SET tbSupportCase_ID = NULL WHERE tbRequestForChange_ID = ANY(@p0)", (object)_requestForChangeIds);
        }

        /// <summary>
        /// The proposed requests (status 0 or 1) created more than the threshold (minutes) ago that
        /// are not yet urgent; escalation makes them urgent.
        /// </summary>
        public IList LoadRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold)
        {
            return LoadCollection<RequestForChange>("SELECT * FROM tbRequestForChange" + EscalationCondition + " ORDER BY dateCreated",
                                                    ChangeStatus.UNKNOWN, ChangeStatus.PROPOSED, DateTime.UtcNow.AddMinutes(-_requestForChangeEscalationThreshold), ChangePriority.Immediate);
        }

        public void UpdateRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold)
        {
            Execute("UPDATE tbRequestForChange SET urgency = @p3" + EscalationCondition,
                    ChangeStatus.UNKNOWN, ChangeStatus.PROPOSED, DateTime.UtcNow.AddMinutes(-_requestForChangeEscalationThreshold), ChangePriority.Immediate);
        }

        private const string EscalationCondition = " WHERE status IN (@p0, @p1) AND dateCreated <= @p2 AND urgency <> @p3";

        /// <summary>
        /// The requests of the mandator created in the period (only the rejected ones, status
        /// failed, when asked for).
        /// </summary>
        public DataTable LoadRequestForChangesData(DateTime _startDate, DateTime _endDate, bool _onlyRejected, string _sortColumn, string _sortOrder, bool _prepareForDisplay, long _tbMandatorID)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Period("r.dateCreated", _startDate, _endDate);
            filter.Add("r.tbMandator_ID = " + filter.P(_tbMandatorID));
            if (_onlyRejected) filter.Add("r.status = " + filter.P(ChangeStatus.FAILED));
            return Query(filter.Sorted(LIST + filter.Where, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }

        public IList LoadAssignedRFCsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            return LoadCollection<RequestForChange>("SELECT * FROM tbRequestForChange WHERE tbUser_ID IS NOT NULL AND NOT (tbUser_ID = ANY(@p0))", (object)_loggedInUserIds.ToArray());
        }

        public IList GetRfCByRelease(long _releaseID)
        {
            return LoadCollection<RequestForChange>("SELECT * FROM tbRequestForChange WHERE tbRelease_ID = @p0", _releaseID);
        }

        /// <summary>
        /// An empty list when no request belongs to the change.
        /// </summary>
        public IList LoadByChangeId(long _changeId)
        {
            return LoadCollection<RequestForChange>("SELECT * FROM tbRequestForChange WHERE tbChange_ID = @p0", _changeId);
        }
    }
}
