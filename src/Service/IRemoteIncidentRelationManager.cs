/*
 * Declares storage and lookup of relations between local cases and remote incidents: by id, by
 * connection plus case plus remote case BO id, per case as a DataTable or IList, and per customer
 * or customer company with keyword, sorting and mandator filters.
 */
using System;
using System.Data;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IRemoteIncidentRelationManager
    {
        RemoteIncidentRelation GetRemoteIncidentRelation(Int64 _id);
        RemoteIncidentRelation GetRemoteIncidentRelation(RemoteSystemConnection _connection, Case _case, String _remoteCaseBoId);
        void SaveRemoteIncidentRelation(RemoteIncidentRelation _relation);

        /// <summary>
        /// Carries the remote case's BO id, secret key, Int32 status and title, plus a flag for
        /// whether this side is the source of the relation.
        /// </summary>
        void CreateOrUpdateRemoteIncidentRelation(Case _case, User _user, RemoteSystemConnection _connection, String _remoteCaseBoId, String _remoteCaseSecretKey, Int32 _remoteCaseStatus, String _remoteCaseTitle, Boolean _isSourceOfRelation);

        DataTable GetRemoteIncidentRelations(Case _case);

        DataTable GetRemoteIncidentRelationsCustomer(Int64 _customerID, SortCommand _sortCommand, String _keyword, Boolean _includeBusinessAssociate, Int64 _mandatorID);
        DataTable GetRemoteIncidentRelationsCustomerCustomerCompany(Int64 _companyID, Int64 _customerID, String _keyword, SortCommand _sortCommand, Int64 _mandatorID);

        IList GetRemoteIncidentRelationList(Case _case);
        IList GetRemoteIncidentRelationList(Int64 _supportCaseId);

        /// <summary>
        /// Counts by case id given as long, unlike the list lookups that take an Int64 or a Case.
        /// </summary>
        int GetNumberOfRemoteIncidents(long _caseId);
    }
}
