/*
 * Provides access to remote system connections by passing id and name lookups, saves and deletes
 * directly to the injected IRemoteSystemConnectionDAO. Two methods work out which mandators to
 * query from the logged-in user held by the injected IUserContextManager. One uses only the
 * mandator of the user's current role. The other uses every mandator returned by MandatorManager
 * for that user. The DAO and user-context manager are set through write-only properties, and
 * MandatorManager is a plain auto-property. All three must be assigned before the matching methods
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RemoteSystemConnectionManager : IRemoteSystemConnectionManager
    {
        public IRemoteSystemConnectionDAO RemoteSystemConnectionDAO
        {
            set { remoteSystemConnectionDAO = value; }
        }

        public IUserContextManager UserContextManager 
        {
            set { userContextManager = value; }
        }

        public IMandatorManager MandatorManager { get; set; }

        public RemoteSystemConnection GetRemoteSystemConnectionById(long _id)
        {
            return remoteSystemConnectionDAO.LoadById(_id);
        }

        public RemoteSystemConnection GetEnabledRemoteSystemConnectionByConnectionName(string _connectionName)
        {
            return remoteSystemConnectionDAO.LoadEnabledRemoteSystemConnectionByConnectionName(_connectionName);
        }

        public IList GetEnabledRemoteSystemConnectionListForMandatorId(long _mandatorId)
        {
            return remoteSystemConnectionDAO.LoadEnabledRemoteSystemConnectionsByMandatorId(_mandatorId);
        }

        public IList GetEnabledRemoteSystemConnectionListForCurrentMandator()
        {
            // Follows current user, then current role, then mandator. A user without a current
            // role, or a role without a mandator, throws here before the DAO is called.
            long currentMandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
            return GetEnabledRemoteSystemConnectionListForMandatorId(currentMandatorId);
        }

        public void SaveRemoteSystemConnection(RemoteSystemConnection _connection)
        {
            remoteSystemConnectionDAO.Save(_connection);
        }

        public void DeleteRemoteSystemConnection(RemoteSystemConnection _connection)
        {
            remoteSystemConnectionDAO.Delete(_connection);
        }

        /// <summary>
        /// Gets the DataTable with the RemoteSystemConnections to build up the remote system activation state display.
        /// Internal remote connections are not shown. Only connections of the mandators of the current user are shown.
        /// </summary>
        /// <param name="_sortExpression">Sort expression.</param>
        /// <param name="_sortDirection">Sort direction.</param>
        /// <returns></returns>
        public DataTable GetRemoteSystemConnectionsForSystemActivationStateDisplay(string _sortExpression, System.Web.UI.WebControls.SortDirection _sortDirection)
        {
            // Covers all mandators of the user, not only the one of the current role, unlike
            // GetEnabledRemoteSystemConnectionListForCurrentMandator.
            List<int> mandatorIdsForCurrentUser = MandatorManager.GetAllMandatorIdsOfUser(userContextManager.CurrentUser);
            // The constant 1 is the connection type the DAO excludes. The web control sort
            // direction is first converted to a ListSortDirection and then to the string form the
            // DAO receives.
            return remoteSystemConnectionDAO.LoadRemoteSystemConnectionsWithExcludedConnectionType(1, mandatorIdsForCurrentUser, _sortExpression, SortCommand.SortDirectionToString(SortCommand.SortDirectionToListSortDirection(_sortDirection)));
        }

        private IRemoteSystemConnectionDAO remoteSystemConnectionDAO;
        private IUserContextManager userContextManager;
    }
}
