using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// List of methods for RemoteSystemConnections
	/// </summary>
	public interface IRemoteSystemConnectionDAO
	{
		/// <summary>
		/// Load a RemoteSystemConnection by it´s id
		/// </summary>
		/// <param name="_id">Id of the RemoteSystemConnection</param>
		/// <returns>The RemoteSystemConnection</returns>
		RemoteSystemConnection LoadById(long _id);

		/// <summary>
		/// Load a active RemoteSystemConnection by it´s name
		/// </summary>
		/// <param name="_connectionName">name of the RemoteSystemConnection</param>
		/// <returns>The RemoteSystemConnection</returns>
		RemoteSystemConnection LoadEnabledRemoteSystemConnectionByConnectionName(string _connectionName);


		/// <summary>
		/// Stores a new or changed remote system connection.
		/// </summary>
		void Save(RemoteSystemConnection _connection);

		/// <summary>
		/// Returns every connection, whether enabled or not.
		/// </summary>
		IList LoadAllRemoteSystemConnections();


		/// <summary>
		/// Loads an enabled RemoteSystemConnection by it´s mandator id
		/// </summary>
		/// <param name="_mandatorId">id of the Mandator</param>
		/// <returns>The Conections</returns>
		IList LoadEnabledRemoteSystemConnectionsByMandatorId(long _mandatorId);

		/// <summary>
		/// Deletes a connection; any remote incident relations that point to it are not covered
		/// here.
		/// </summary>
		void Delete(RemoteSystemConnection _connection); 

		/// <summary>
		/// Loads the remote system connections with excluded connection type.
		/// </summary>
		/// <param name="_excludeConnectionType">Type of the _exclude connection.</param>
		/// <param name="_mandators">The _mandators.</param>
		/// <param name="_sortExpression">The sort expression.</param>
		/// <param name="_sortDirection">The sort direction.</param>
		/// <returns></returns>
		DataTable LoadRemoteSystemConnectionsWithExcludedConnectionType(int _excludeConnectionType, List<int> _mandators, string _sortExpression, string _sortDirection);
		
	}
}
