/*
 * Reads and writes relations between a support case and an incident in a remote system connection.
 * The Relations query joins each relation to its case, the case's category and customer, the
 * connection and the user. The two customer lists add their own conditions and then go through
 * Customers, which adds the mandator and keyword conditions and sorts. The other methods return
 * entities, one case's rows or a count.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    public class RemoteIncidentRelationDAO : AbstractDAO, IRemoteIncidentRelationDAO
    {
        /// <summary>
        /// The relations with their case, connection and user; the lists below add their
        /// conditions to it.
        /// </summary>
        private const string Relations = "SELECT r.*, c.boSupportCaseId, c.problemTitle, c.caseStatus, rs.remoteSystemConnectionName, rs.remoteSystemDisplayName,"
                                         + " u.loginName, u.firstName, u.lastName FROM tbRemoteIncidentRelation r"
                                         + " JOIN tbSupportCase c ON c.tbSupportCase_ID = r.tbSupportCase_ID"
                                         + " JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                                         + " LEFT JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID"
                                         + " LEFT JOIN tbRemoteSystemConnection rs ON rs.tbRemoteSystemConnection_ID = r.tbRemoteSystemConnection_ID"
                                         + " LEFT JOIN tbUser u ON u.tbUser_ID = r.tbUser_ID";

        public RemoteIncidentRelation LoadRemoteIncidentRelation(long _id)
        {
            return LoadById<RemoteIncidentRelation>(_id);
        }

        public RemoteIncidentRelation LoadRemoteIncidentRelation(RemoteSystemConnection _connection, Case _case, string _remoteCaseBoId)
        {
            // Connection, case and remote business id must all match.
            return LoadSingle<RemoteIncidentRelation>("SELECT * FROM tbRemoteIncidentRelation WHERE tbRemoteSystemConnection_ID = @p0 AND tbSupportCase_ID = @p1 AND remoteCaseBoId = @p2",
                                                      _connection, _case, _remoteCaseBoId);
        }

        public void Save(RemoteIncidentRelation _relation)
        {
            SaveObject(_relation);
        }

        public DataTable LoadRemoteIncidentRelations(Case _case)
        {
            return Query(Relations + " WHERE r.tbSupportCase_ID = @p0 ORDER BY r.tbRemoteIncidentRelation_ID", _case);
        }

        /// <summary>
        /// The relations of the customer's cases (and of the cases where the customer is the
        /// business associate, if asked) in the mandator, matching the keyword.
        /// </summary>
        public DataTable GetRemoteIncidentRelationListCustomer(long _customerID, SortCommand _sortCommand, string _keyword, bool _includeBusinessAssociate, long _mandatorID)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            string customer = filter.P(_customerID);
            // The customer placeholder is reused, so one parameter feeds both columns when
            // business associates are included.
            filter.Add(_includeBusinessAssociate ? "(c.tbCustomer_ID = " + customer + " OR c.tbCustomerAssociate_ID = " + customer + ")" : "c.tbCustomer_ID = " + customer);
            return Customers(filter, _keyword, _sortCommand, _mandatorID);
        }

        /// <summary>
        /// The relations of the customer's cases where the customer belongs to the company.
        /// </summary>
        public DataTable GetRemoteIncidentRelationListCustomerCompany(long _companyID, long _customerID, string _keyword, SortCommand _sortCommand, long _mandatorID)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // Both the case customer and that user's company must match; cu is the case customer
            // joined in Relations.
            filter.Add("c.tbCustomer_ID = " + filter.P(_customerID)).Add("cu.tbCompany_ID = " + filter.P(_companyID));
            return Customers(filter, _keyword, _sortCommand, _mandatorID);
        }

        /// <summary>
        /// Callers add their customer conditions first. This method adds the mandator through the
        /// category and an optional keyword, then runs the query.
        /// </summary>
        private DataTable Customers(CaseQueryFilter _filter, string _keyword, SortCommand _sortCommand, long _mandatorID)
        {
            _filter.Add("sc.tbMandator_ID = " + _filter.P(_mandatorID));
            if (!string.IsNullOrEmpty(_keyword))
            {
                string keyword = _filter.P("%" + _keyword.Trim() + "%");
                // One pattern checks the remote and local business ids and titles, ignoring case.
                // Example: keyword ' 42 ' is trimmed to '%42%'.
                _filter.Add("(r.remoteCaseBoId ILIKE " + keyword + " OR r.remoteCaseTitle ILIKE " + keyword + " OR c.boSupportCaseId ILIKE " + keyword + " OR c.problemTitle ILIKE " + keyword + ")");
            }
            // A null SortCommand passes a null column and direction, so Sorted gets remoteCaseBoId
            // as the fallback.
            return Query(_filter.Sorted(Relations + _filter.Where, _sortCommand == null ? null : _sortCommand.SortField,
                                        _sortCommand == null ? null : SortCommand.SortDirectionToString(_sortCommand.SortDirection), "remoteCaseBoId", 0), _filter.Values);
        }

        public IList LoadRemoteIncidentRelationList(long _supportCaseId)
        {
            // These are the same rows as LoadRemoteIncidentRelations, returned as entities in key
            // order.
            return LoadCollection<RemoteIncidentRelation>("SELECT * FROM tbRemoteIncidentRelation WHERE tbSupportCase_ID = @p0 ORDER BY tbRemoteIncidentRelation_ID", _supportCaseId);
        }

        public int LoadNumberOfRemoteIncidents(long _caseId)
        {
            // Counts every relation of the case, whatever its connection.
            return System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbRemoteIncidentRelation WHERE tbSupportCase_ID = @p0", _caseId));
        }
    }
}
