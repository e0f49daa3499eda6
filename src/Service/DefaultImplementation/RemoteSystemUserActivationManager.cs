/*
 * Keeps one activation flag per user and remote system connection. Lookups create and save a
 * deactivated record when none exists, and the user's records can be switched off in bulk. All
 * persistence goes through the injected DAO property.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RemoteSystemUserActivationManager : IRemoteSystemUserActivationManager
    {
        public IRemoteSystemUserActivationDAO RemoteSystemUserActivationDAO { get; set; }

        public void Save(RemoteSystemUserActivation _remoteSystemUserActivation)
        {
            RemoteSystemUserActivationDAO.Save(_remoteSystemUserActivation);
        }

        public RemoteSystemUserActivation GetByUserAndConnection(User _user, RemoteSystemConnection _connection)
        {
            // An unsaved user has no stored id to search by, so null is returned without querying
            // or creating anything.
            if(_user.isPersistent() == false)
            {
                return null;
            }
            RemoteSystemUserActivation activation;
            try
            {
                activation = RemoteSystemUserActivationDAO.LoadByUserAndConnection(_user.Id, _connection.Id);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                // A missing record is created as deactivated and saved immediately, so the next
                // lookup for the same pair finds it instead of creating another.
                activation = new RemoteSystemUserActivation();
                activation.IsActivated = false;
                activation.User = _user;
                activation.RemoteSystemConnection =_connection;
                Save(activation);
            }
            return activation;
        }

        public void DeactivateAllRemoteSystemUserActivationsOfUser(User _user)
        {
            // Each record is saved on its own. A user with no records leaves nothing changed.
            IList activations = RemoteSystemUserActivationDAO.LoadAllRemoteSystemUserActivationByUserId(_user.Id);
            foreach (RemoteSystemUserActivation activation in activations)
            {
                activation.IsActivated = false;
                Save(activation);
            }
        }
    }
}
