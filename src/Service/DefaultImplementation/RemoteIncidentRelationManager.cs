/*
 * Provides case-level access to relations between local support cases and incidents in remote
 * systems, mostly by passing reads straight to the injected IRemoteIncidentRelationDAO.
 * CreateOrUpdateRemoteIncidentRelation is the only method with its own logic. It looks up a
 * relation by connection, case and remote business-object id, builds a new relation when none is
 * found, overwrites the remote fields, and saves. For a newly created relation it also records a
 * case history entry through the injected ICaseHistoryEntryManager. Both dependencies are set
 * through write-only properties and stay null until assigned.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RemoteIncidentRelationManager : IRemoteIncidentRelationManager
    {
        public IRemoteIncidentRelationDAO RemoteIncidentRelationDAO
        {
            set { remoteIncidentRelationDAO = value; }
        }

        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { caseHistoryEntryManager = value; }
        }

        public DataTable GetRemoteIncidentRelations(Case _case)
        {
            System.Data.DataTable loadRelatedIncidentes = remoteIncidentRelationDAO.LoadRemoteIncidentRelations(_case);

            return loadRelatedIncidentes;
        }

        public DataTable GetRemoteIncidentRelationsCustomer(long _customerID, SortCommand _sortCommand, string _keyword, bool _includeBusinessAssociate, long _mandatorID)
        {
            System.Data.DataTable remoteIncidentRelationFromDb = remoteIncidentRelationDAO.GetRemoteIncidentRelationListCustomer( _customerID, _sortCommand, _keyword, _includeBusinessAssociate, _mandatorID );
            return remoteIncidentRelationFromDb;
        }

        public DataTable GetRemoteIncidentRelationsCustomerCustomerCompany(long _companyID, long _customerID, string _keyword, SortCommand _sortCommand, long _mandatorID)
        {
            System.Data.DataTable remoteIncidentRelationFromDb = remoteIncidentRelationDAO.GetRemoteIncidentRelationListCustomerCompany( _companyID, _customerID, _keyword, _sortCommand, _mandatorID );
            return remoteIncidentRelationFromDb;
        }


        /// <summary>
        /// Delegates to the id-based overload, so a null case fails on reading its Id before any
        /// DAO call.
        /// </summary>
        public IList GetRemoteIncidentRelationList(Case _case)
        {
            return GetRemoteIncidentRelationList(_case.Id);
        }

        public int GetNumberOfRemoteIncidents(long _caseId)
        {
            return remoteIncidentRelationDAO.LoadNumberOfRemoteIncidents(_caseId);
        }

        public IList GetRemoteIncidentRelationList(long _supportCaseId)
        {
            return remoteIncidentRelationDAO.LoadRemoteIncidentRelationList(_supportCaseId);
        }

        public RemoteIncidentRelation GetRemoteIncidentRelation(long _id)
        {
            return remoteIncidentRelationDAO.LoadRemoteIncidentRelation(_id);
        }

        public RemoteIncidentRelation GetRemoteIncidentRelation(RemoteSystemConnection _connection, Case _case, string _remoteCaseBoId)
        {
            return remoteIncidentRelationDAO.LoadRemoteIncidentRelation(_connection, _case, _remoteCaseBoId);
        }

        public void SaveRemoteIncidentRelation(RemoteIncidentRelation _relation)
        {
            remoteIncidentRelationDAO.Save(_relation);
        }

        /// <summary>
        /// Acts as an upsert keyed on the connection, case and remote id triple. A second call with
        /// the same triple updates the found relation instead of adding another one.
        /// </summary>
        public void CreateOrUpdateRemoteIncidentRelation(Case _case, User _user, RemoteSystemConnection _connection, string _remoteCaseBoId,
                                                         string _remoteCaseSecretKey, int _remoteCaseStatus, string _remoteCaseTitle, bool _isSourceOfRelation)
        {
            RemoteIncidentRelation relation;
            // Starts as true and is cleared only when the lookup produced no relation, so it
            // records whether this call created the row.
            bool isAlreadyPersistent = true;
            try
            {
                log.Debug("getting remote incident relation for connection ID = " + _connection.Id + ", (local) case ID = " + _case.Id +
                          " and _remoteCaseBoId " + _remoteCaseBoId);
                relation = GetRemoteIncidentRelation(_connection, _case, _remoteCaseBoId);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                // A missing row raises this exception from the lookup, and a null return is
                // handled below the same way. Both lead to creating a new relation.
                log.Info("remote incident relation not found - will create it later...");
                relation = null;
            }
            if (relation == null)
            {
                isAlreadyPersistent = false;
                // User and IsSourceOfRelation are set only on creation, so an update keeps the
                // original creator and direction even if different values are passed in.
                relation = new RemoteIncidentRelation();
                relation.User = _user;
                relation.IsSourceOfRelation = _isSourceOfRelation;
            }

            // The remote key, secret, status and title are overwritten on every call, whether the
            // relation is new or existing.
            relation.RemoteCaseBoId = _remoteCaseBoId;
            relation.RemoteCaseSecretKey = _remoteCaseSecretKey;
            relation.RemoteCaseStatus = _remoteCaseStatus;
            relation.RemoteCaseTitle = _remoteCaseTitle;
            
            relation.RemoteSystemConnection = _connection;
            relation.SupportCase = _case;

            // The save happens before the history entry is written. If the save throws, no history
            // entry is created for the new relation.
            SaveRemoteIncidentRelation(relation);
            
            // The history entry is written only for relations created in this call. Repeated
            // updates of the same relation add no further entries.
            if(isAlreadyPersistent == false)
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnRemoteIncidentCreation(_case, _user, _remoteCaseBoId, _connection.RemoteSystemDisplayName, _isSourceOfRelation);
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(RemoteIncidentRelationManager));

        private IRemoteIncidentRelationDAO remoteIncidentRelationDAO;
        private ICaseHistoryEntryManager caseHistoryEntryManager;
    }
}
