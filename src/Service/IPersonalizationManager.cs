/*
 * Declares personalization storage of arbitrary objects under string keys, scoped to a user, a
 * role, a mandator, or a user combined with a role or a mandator. Loading covers all five scopes;
 * saving and single-key deletion cover user, role, user with role, and user with mandator;
 * DeleteAll clears by user, role, or user with role.
 */
using CalsaVel.Domain;
using CalsaVel.Support;
using System.Runtime.Remoting.Channels;
using System.Web;

namespace CalsaVel.Service
{
    public interface IPersonalizationManager
    {
        object LoadData(User _user, string _key);

        object LoadData(Role _role, string _key);

        object LoadData(Mandator _mandator, string _key);

        object LoadData(User _user, Role _role, string _key);

        object LoadData(User _user, Mandator _mandator, string _key);

        void SaveData(User _user, string _key, object _target);

        void SaveData(Role _role, string _key, object _target);

        void SaveData(User _user, Role _role, string _key, object _target);

        void SaveData(User _user, Mandator _mandator, string _key, object _target);

        void DeleteData(User _user, string _key);

        void DeleteData(Role _role, string _key);

        void DeleteData(User _user, Role _role, string _key);

        void DeleteData(User _user, Mandator _mandator, string _key);

        void DeleteAll(User _user);

        void DeleteAll(Role _role);

        void DeleteAll(User _user, Role _role);
    }
}
