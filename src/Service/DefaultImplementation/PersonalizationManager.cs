using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of the <see cref="IPersonalizationManager"/> interface.
    /// </summary>
    public class PersonalizationManager : IPersonalizationManager
    {
        /// <summary>
        /// Setter-only so the container can inject it; no method checks that it was set.
        /// </summary>
        private IPersonalizationDAO personalizationDAO;
        /// <summary>
        /// IOC.
        /// </summary>
        public IPersonalizationDAO PersonalizationDAO
        {
            set
            {
                this.personalizationDAO = value;
            }
        }

        /// <summary>
        /// Loads a set of settings for a user.
        /// </summary>
        public object LoadData(User _user, string _key)
        {
            // Every LoadData overload works the same way: a missing row gives null, not an
            // exception, and the stored bytes are turned back into the object graph that SaveData
            // wrote.
            PersonalizationData personalizationData = personalizationDAO.LoadData(_user, _key);
            if (personalizationData != null)
            {
                return Deserialize(personalizationData.Data);
            }
            return null;
        }

        /// <summary>
        /// Loads a set of settings for a role.
        /// </summary>
        public object LoadData(Role _role, string _key)
        {
            PersonalizationData personalizationData = personalizationDAO.LoadData(_role, _key);
            if (personalizationData != null)
            {
                return Deserialize(personalizationData.Data);
            }
            return null;
        }

        /// <summary>
        /// Loads a set of settings for a mandator.
        /// </summary>
        public object LoadData(Mandator _mandator, string _key)
        {
            PersonalizationData personalizationData = personalizationDAO.LoadData(_mandator, _key);
            if (personalizationData != null)
            {
                return Deserialize(personalizationData.Data);
            }
            return null;
        }

        /// <summary>
        /// Loads a set of settings for a user and role.
        /// </summary>
        public object LoadData(User _user, Role _role, string _key)
        {
            PersonalizationData personalizationData = personalizationDAO.LoadData(_user, _role, _key);
            if (personalizationData != null)
            {
                return Deserialize(personalizationData.Data);
            }
            return null;
        }

        /// <summary>
        /// Loads a set of settings for a user and mandator.
        /// </summary>
        public object LoadData(User _user, Mandator _mandator, string _key)
        {
            PersonalizationData personalizationData = personalizationDAO.LoadData(_user, _mandator, _key);
            if (personalizationData != null)
            {
                return Deserialize(personalizationData.Data);
            }
            return null;
        }

        /// <summary>
        /// Saves or updates a set of settings for a user.
        /// </summary>
        public void SaveData(User _user, string _key, object _target)
        {
            // Settings are stored as BinaryFormatter bytes, so the type of _target must be marked
            // serializable and must still be loadable when the data is read back.
            personalizationDAO.SaveData(_user, _key, Serialize(_target));
        }

        /// <summary>
        /// Saves or updates a set of settings for a role.
        /// </summary>
        public void SaveData(Role _role, string _key, object _target)
        {
            personalizationDAO.SaveData(_role, _key, Serialize(_target));
        }

        /// <summary>
        /// Saves a set of settings for a user and role.
        /// </summary>
        public void SaveData(User _user, Role _role, string _key, object _target)
        {
            personalizationDAO.SaveData(_user, _role, _key, Serialize(_target));
        }

        /// <summary>
        /// Saves a set of settings for a user and mandator.
        /// </summary>
        public void SaveData(User _user, Mandator _mandator, string _key, object _target)
        {
            personalizationDAO.SaveData(_user, _mandator, _key, Serialize(_target));
        }

        /// <summary>
        /// Deletes a set of user settings.
        /// </summary>
        public void DeleteData(User _user, string _key)
        {
            // The DAO takes user, role and mandator in one signature. Null means that scope is not
            // part of the match, so each overload decides by its nulls which row is targeted.
            personalizationDAO.DeleteData(_user, null, null, _key);
        }

        /// <summary>
        /// Deletes a set of role settings.
        /// </summary>
        public void DeleteData(Role _role, string _key)
        {
            personalizationDAO.DeleteData(null, _role, null, _key);
        }

        /// <summary>
        /// Deletes a set of settings for a user and role.
        /// </summary>
        public void DeleteData(User _user, Role _role, string _key)
        {
            personalizationDAO.DeleteData(_user, _role, null, _key);
        }

        /// <summary>
        /// Deletes a set of settings for a user and mandator.
        /// </summary>
        public void DeleteData(User _user, Mandator _mandator, string _key)
        {
            personalizationDAO.DeleteData(_user, null, _mandator, _key);
        }

        /// <summary>
        /// Deletes all user settings.
        /// </summary>
        [Transaction]
        public void DeleteAll(User _user)
        {
            DeleteAll(_user, (Role) null);
        }

        /// <summary>
        /// Deletes all role settings.
        /// </summary>
        [Transaction]
        public void DeleteAll(Role _role)
        {
            DeleteAll((User) null, _role);
        }

        /// <summary>
        /// Deletes all settings of a user and role.
        /// </summary>
        [Transaction]
        public void DeleteAll(User _user, Role _role)
        {
            // Both calls carry the Transaction attribute, so with Spring's transaction
            // interception active they commit or roll back together. A null _user limits this to
            // role settings, a null _role to user settings.
            personalizationDAO.DeleteAllData(_user, _role, null);
            personalizationDAO.DeleteAllEntries(_user, _role, null);
        }

        /// <summary>
        /// Deserializes an object
        /// </summary>
        public object Deserialize(byte[] _data)
        {
            // A null _data makes the MemoryStream constructor throw ArgumentNullException; an
            // empty array makes Deserialize throw SerializationException.
            using (var ms = new MemoryStream(_data))
            {
                var formatter = new BinaryFormatter();
                return formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Serializes an object
        /// </summary>
        public byte[] Serialize(object _target)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, _target);
                return ms.GetBuffer();
            }
        }
    }
}
