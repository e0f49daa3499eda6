using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data
{
	/// <summary>
	/// List of methods for RemoteIncidentRelations
	/// </summary>
	public interface IRemoteIncidentRelationDAO
	{
		/// <summary>
		/// Load a RemoteIncidentRelations by it´s id
		/// </summary>
		/// <param name="_id">Id of the RemoteIncidentRelations</param>
		/// <returns>The RemoteIncidentRelations</returns>
		RemoteIncidentRelation LoadRemoteIncidentRelation(long _id);

		/// <summary>
		/// Matches on connection, local case and remote case business-object id; use it to check
		/// for an existing link before saving a new one.
		/// </summary>
		RemoteIncidentRelation LoadRemoteIncidentRelation(RemoteSystemConnection _connection, Case _case, string _remoteCaseBoId);

		/// <summary>
		/// Stores a link between a local case and a case in a remote system.
		/// </summary>
		void Save(RemoteIncidentRelation _relation);

		/// <summary>
		/// Load all RemoteIncidentRelations of a Case
		/// </summary>
		/// <param name="_case">The Case</param>
		/// <returns>DataTable with containing hte data</returns>
		DataTable LoadRemoteIncidentRelations(Case _case);

		/// <summary>
		/// Load a DataTable with all remote case relations of the current (not logged in) customer.
		/// </summary>
		/// <param name="_customerID">The support case id.</param>
		/// <param name="_sortCommand">The sort command.</param>
		/// <param name="_keyword">The keyword entered for search</param>
		/// <param name="_includeBusinessAssociate">if True, remote incidents of the business associate will also be shown</param>
		/// <param name="_mandatorID">The current mandator id.</param>
		/// <returns>
		/// A <see cref="DataTable"/> with all remote cases of the current customer.
		/// </returns>
		DataTable GetRemoteIncidentRelationListCustomer(long _customerID, SortCommand _sortCommand, string _keyword, bool _includeBusinessAssociate, long _mandatorID);

		/// <summary>
		/// Load a DataTable with all remote case relations of customer with given ID
		/// </summary>
		/// <param name="_companyID"></param>
		/// <param name="_customerID">ID of customer</param>
		/// <param name="_keyword">The keyword entered for search</param>
		/// <param name="_sortCommand">Sorting option</param>
		/// <param name="_mandatorID">The mandator</param>
		/// <returns>A DataTable with all customer remote cases.</returns>
		DataTable GetRemoteIncidentRelationListCustomerCompany(long _companyID, long _customerID, string _keyword, SortCommand _sortCommand, long _mandatorID);

		/// <summary>
		/// Loads the remote incident relation list.
		/// </summary>
		/// <param name="_supportCaseId">The support case id.</param>
		/// <returns></returns>
		IList LoadRemoteIncidentRelationList(long _supportCaseId);

		/// <summary>
		/// Loads the number of remote incidents.
		/// </summary>
		/// <param name="_caseId">The case id.</param>
		/// <returns></returns>
		int LoadNumberOfRemoteIncidents(long _caseId);



	}
}
