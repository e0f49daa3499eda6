/*
 * Declares the RequestForChange service: lookups by own id, case id, task id, change id or release
 * id; saving, optionally with tasks from a change template; flagging as deleted by id; DataTable
 * searches; counting unclosed ones per problem; escalation by threshold; and pool handling for
 * users.
 */
using System;
using System.Data;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IRequestForChangeManager
    {
        RequestForChange GetRequestForChangeById(long _id);

        RequestForChange GetRequestForChangeByCaseId(long _id);

        RequestForChange GetByTaskId(long _taskId);

        void SaveRequestForChange(RequestForChange _requestForChange);
        /// <summary>
        /// The change template is given by id here, while
        /// AddTasksToRequestForChangeFromChangeTemplate takes the ChangeTemplate object.
        /// </summary>
        void SaveRequestForChangeWithTasksFromChangeTemplate(RequestForChange _requestForChange, long _changeTemplateId);

        void SetSatusDeletedForRequestForChangeById(long _requestForChangeId);

        void AddTasksToRequestForChangeFromChangeTemplate(RequestForChange _requestForChange, ChangeTemplate _changeTemplate);

        DataTable SearchRequestsForChange(DateTime _startDate, DateTime _endDate, bool _onlyRejected, string _sortColumn, string _sortOrder, bool _prepareForDisplay);
        DataTable SearchRequestsForChange(RequestForChangeSearchParams _params);

        void PushRfCsBackToPoolForUser(User _user);

        int GetNumberUnclosedRequestsForChangeByProblem(Problem _problem);
        
        void RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(long[] _requestForChangeIds);
        
        /// <summary>
        /// Get and Update share the same long escalation threshold argument.
        /// </summary>
        IList GetRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold);

        void UpdateRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold);

        /// <summary>
        /// Takes the ids of users still logged in; List is written fully qualified because
        /// System.Collections.Generic is not imported in this file.
        /// </summary>
        IList GetAssignedRfCsOfLoggedOutUsers(System.Collections.Generic.List<long> _loggedInUserIds);

        IList GetRfCByRelease(long _releaseID);

        IList GetByChangeId(long _changeId);
    }
}
