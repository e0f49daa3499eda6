using System.Web.UI.WebControls;
using System.Collections;

using CalsaVel.Domain;
using System.Data;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface for the RemoteSystemConnection Manager.
    /// </summary>
    public interface IRemoteSystemConnectionManager
    {
        /// <summary>
        /// Returns the Remote System Connection with the provided ID.
        /// </summary>
        /// <param name="_id">Id of the Connection</param>
        RemoteSystemConnection GetRemoteSystemConnectionById(long _id);

        /// <summary>
        /// Returns a connection by name, considering only enabled connections.
        /// </summary>
        RemoteSystemConnection GetEnabledRemoteSystemConnectionByConnectionName(string _connectionName);

        /// <summary>
        /// Retrieve all enabled RemoteSytemConnections for mandator.
        /// </summary>
        /// <param name="_mandatorId">Id of the mandator</param>
        IList GetEnabledRemoteSystemConnectionListForMandatorId(long _mandatorId);
        /// <summary>
        /// Same as the mandator overload, using the mandator of the current context.
        /// </summary>
        IList GetEnabledRemoteSystemConnectionListForCurrentMandator();
        /// <summary>
        /// Saves a RemoteSystemConnection.
        /// </summary>
        void SaveRemoteSystemConnection(RemoteSystemConnection _connection);

        /// <summary>
        /// Deletes the given connection.
        /// </summary>
        void DeleteRemoteSystemConnection(RemoteSystemConnection _connection);

        /// <summary>
        /// Lists connections for the activation state view, sorted as requested.
        /// </summary>
        DataTable GetRemoteSystemConnectionsForSystemActivationStateDisplay(string _sortExpression, SortDirection _sortDirection);
    }
}
