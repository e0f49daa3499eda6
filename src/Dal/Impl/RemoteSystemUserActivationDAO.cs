/*
 * Stores and reads per-user activations of remote system connections, identified by user id and
 * connection id.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class RemoteSystemUserActivationDAO : AbstractDAO, IRemoteSystemUserActivationDAO
    {
        public void Save(RemoteSystemUserActivation _remoteSystemUserActivation)
        {
            SaveObject(_remoteSystemUserActivation);
        }

        public RemoteSystemUserActivation LoadByUserAndConnection(long _userId, long _connectionId)
        {
            // Looks up the activation of one user on one connection; both ids must match.
            return LoadSingle<RemoteSystemUserActivation>("SELECT * FROM tbRemoteSystemUserActivation WHERE tbUser_ID = @p0 AND tbRemoteSystemConnection_ID = @p1", _userId, _connectionId);
        }

        public IList LoadAllRemoteSystemUserActivationByUserId(long _userId)
        {
            // Lists all of a user's activations in key order.
            return LoadCollection<RemoteSystemUserActivation>("SELECT * FROM tbRemoteSystemUserActivation WHERE tbUser_ID = @p0 ORDER BY tbRemoteSystemUserActivation_ID", _userId);
        }
    }
}
