/*
 * Loads and saves service calls and follows their links: a call points to a task, and the task's
 * tbTaskHeader_ID ties it to a support case. Queries go from a case to its calls, from a call to
 * its case or that case's custom attribute header, and pick out calls whose task is deleted or
 * whose user is not logged in. Every status filter here tests the task's status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// A service call belongs to a task (its status is the task's status); the case of a service
    /// call is the case whose tbTaskHeader_ID the task carries.
    /// </summary>
    public class ServiceCallDAO : AbstractDAO, IServiceCallDAO
    {
        private const string CallsOfCase = "SELECT s.* FROM tbServiceCall s JOIN tbTask t ON t.tbTask_ID = s.tbTask_ID JOIN tbSupportCase c ON c.tbTaskHeader_ID = t.tbTaskHeader_ID WHERE c.tbSupportCase_ID = @p0";

        public ServiceCall LoadById(long _id)
        {
            return LoadById<ServiceCall>(_id);
        }

        public ServiceCall LoadByTaskId(long _taskId)
        {
            return LoadSingle<ServiceCall>("SELECT * FROM tbServiceCall WHERE tbTask_ID = @p0", _taskId);
        }

        public void Save(ServiceCall _call)
        {
            SaveObject(_call);
        }

        /// <summary>
        /// The service calls whose task is deleted; when asked for, not those already in the
        /// transaction queue.
        /// </summary>
        public IList GetServiceCallsForDeletion(bool _excludeAlreadyQueued)
        {
            // With _excludeAlreadyQueued a call drops out when any tbTransactionQueue row carries
            // its id as contentID; otherwise every call of a deleted task is returned.
            return LoadCollection<ServiceCall>("SELECT s.* FROM tbServiceCall s JOIN tbTask t ON t.tbTask_ID = s.tbTask_ID WHERE t.status = @p0"
                                               + (_excludeAlreadyQueued ? " AND NOT EXISTS (SELECT 1 FROM tbTransactionQueue q WHERE q.contentID = s.tbServiceCall_ID)" : string.Empty)
                                               + " ORDER BY s.tbServiceCall_ID", TaskStatus.deleted);
        }

        public IList LoadAssignedServiceCallsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            // Calls with no user are kept out by IS NOT NULL; an empty id list makes ANY false for
            // every row, so then every assigned call is returned.
            return LoadCollection<ServiceCall>("SELECT * FROM tbServiceCall WHERE tbUser_ID IS NOT NULL AND NOT (tbUser_ID = ANY(@p0)) ORDER BY tbServiceCall_ID", _loggedInUserIds.ToArray());
        }

        public Case LoadRelatedSupportCase(ServiceCall _serviceCall)
        {
            return LoadSingle<Case>("SELECT c.* FROM tbSupportCase c JOIN tbTask t ON t.tbTaskHeader_ID = c.tbTaskHeader_ID JOIN tbServiceCall s ON s.tbTask_ID = t.tbTask_ID WHERE s.tbServiceCall_ID = @p0", _serviceCall);
        }

        public int CountServiceCallsForCaseInStatus(Case _supportCase, List<int> _statusList)
        {
            // The call query is wrapped in a subquery and counted; the status list is bound to @p1
            // as an array.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM (" + CallsOfCase + " AND t.status = ANY(@p1)) q", _supportCase, _statusList.ToArray()));
        }

        public int CountServiceCallsForCaseNotInStatus(Case _supportCase, List<int> _statusList)
        {
            // Counts the case's calls whose task status is none of the listed values.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM (" + CallsOfCase + " AND NOT (t.status = ANY(@p1))) q", _supportCase, _statusList.ToArray()));
        }

        /// <summary>
        /// The custom attribute header of the service call's case; throws
        /// EmptyResultDataAccessException when the case has none.
        /// </summary>
        public CustomAttributeHeader LoadCustomAttributeHeaderOfCaseByServiceCall(ServiceCall _serviceCall)
        {
            return LoadSingle<CustomAttributeHeader>("SELECT h.* FROM tbCustomAttributeHeader h JOIN tbSupportCase c ON c.tbCustomAttributeHeader_ID = h.tbCustomAttributeHeader_ID"
                                                     + " JOIN tbTask t ON t.tbTaskHeader_ID = c.tbTaskHeader_ID JOIN tbServiceCall s ON s.tbTask_ID = t.tbTask_ID WHERE s.tbServiceCall_ID = @p0", _serviceCall);
        }

        public List<ServiceCall> LoadServiceCallsForCase(Case _incident, List<int> _serviceCallStatus)
        {
            // A null status list leaves the status condition out, so every call of the case comes
            // back and @p1 is bound to null but unused. The untyped list from LoadCollection is
            // cast element by element into a List<ServiceCall>.
            return LoadCollection<ServiceCall>(CallsOfCase + (_serviceCallStatus != null ? " AND t.status = ANY(@p1)" : string.Empty) + " ORDER BY s.tbServiceCall_ID", _incident, _serviceCallStatus?.ToArray()).Cast<ServiceCall>().ToList();
        }
    }
}
