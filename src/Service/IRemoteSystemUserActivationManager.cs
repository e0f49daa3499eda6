/*
 * Declares saving a user's activation on a remote system connection, finding it by user and
 * connection, and deactivating a user's activations.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IRemoteSystemUserActivationManager
    {
        void Save(RemoteSystemUserActivation _remoteSystemUserActivation);

        RemoteSystemUserActivation GetByUserAndConnection(User _user, RemoteSystemConnection _connection);

        void DeactivateAllRemoteSystemUserActivationsOfUser(User _user);
    }
}
