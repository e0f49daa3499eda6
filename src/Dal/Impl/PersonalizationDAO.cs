using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// A PersonalizationEntry is the scope (user, role, mandator; unused ones null), its
    /// PersonalizationData rows hold one blob per key. Loading, saving and deleting one key take
    /// the scope exactly; deleting all takes every entry that refers to the given user and role.
    /// </summary>
    public class PersonalizationDAO : AbstractDAO, IPersonalizationDAO
    {
        public PersonalizationData LoadData(User _user, string _key)
        {
            return Load(_user, null, null, _key);
        }

        public PersonalizationData LoadData(Role _role, string _key)
        {
            return Load(null, _role, null, _key);
        }

        public PersonalizationData LoadData(Mandator _mandator, string _key)
        {
            return Load(null, null, _mandator, _key);
        }

        public PersonalizationData LoadData(User _user, Role _role, string _key)
        {
            return Load(_user, _role, null, _key);
        }

        public PersonalizationData LoadData(User _user, Mandator _mandator, string _key)
        {
            return Load(_user, null, _mandator, _key);
        }

        public void SaveData(User _user, string _key, byte[] _data)
        {
            Save(_user, null, null, _key, _data);
        }

        public void SaveData(Role _role, string _key, byte[] _data)
        {
            Save(null, _role, null, _key, _data);
        }

        public void SaveData(User _user, Role _role, string _key, byte[] _data)
        {
            Save(_user, _role, null, _key, _data);
        }

        public void SaveData(User _user, Mandator _mandator, string _key, byte[] _data)
        {
            Save(_user, null, _mandator, _key, _data);
        }

        public void DeleteData(User _user, Role _role, Mandator _mandator, string _key)
        {
            List<object> values = new List<object> { _key };
            Execute("DELETE FROM tbPersonalizationData WHERE key = @p0 AND tbPersonalizationEntry_ID IN (SELECT tbPersonalizationEntry_ID FROM tbPersonalizationEntry WHERE "
                + Scope(_user, _role, _mandator, values, true) + ")", values.ToArray());
        }

        public void DeleteAllData(User _user, Role _role, Mandator _mandator)
        {
            List<object> values = new List<object>();
            Execute("DELETE FROM tbPersonalizationData WHERE tbPersonalizationEntry_ID IN (SELECT tbPersonalizationEntry_ID FROM tbPersonalizationEntry WHERE "
                + Scope(_user, _role, _mandator, values, false) + ")", values.ToArray());
        }

        public void DeleteAllEntries(User _user, Role _role, Mandator _mandator)
        {
            List<object> values = new List<object>();
            Execute("DELETE FROM tbPersonalizationEntry WHERE " + Scope(_user, _role, _mandator, values, false), values.ToArray());
        }

        /// <summary>
        /// Null when the scope holds nothing under the key.
        /// </summary>
        private PersonalizationData Load(User _user, Role _role, Mandator _mandator, string _key)
        {
            List<object> values = new List<object> { _key };
            IList data = LoadCollection<PersonalizationData>("SELECT d.* FROM tbPersonalizationData d JOIN tbPersonalizationEntry e ON e.tbPersonalizationEntry_ID = d.tbPersonalizationEntry_ID WHERE d.key = @p0 AND "
                + Scope(_user, _role, _mandator, values, true, "e.") + " ORDER BY d.tbPersonalizationData_ID", values.ToArray());
            return data.Count > 0 ? (PersonalizationData)data[0] : null;
        }

        private void Save(User _user, Role _role, Mandator _mandator, string _key, byte[] _data)
        {
            PersonalizationData data = Load(_user, _role, _mandator, _key);
            if (data == null)
            {
                List<object> values = new List<object>();
                IList entries = LoadCollection<PersonalizationEntry>("SELECT * FROM tbPersonalizationEntry WHERE " + Scope(_user, _role, _mandator, values, true)
                    + " ORDER BY tbPersonalizationEntry_ID", values.ToArray());
                PersonalizationEntry entry;
                if (entries.Count > 0)
                {
                    entry = (PersonalizationEntry)entries[0];
                }
                else
                {
                    entry = new PersonalizationEntry();
                    entry.User = _user;
                    entry.Role = _role;
                    entry.Mandator = _mandator;
                    SaveObject(entry);
                }
                data = new PersonalizationData();
                data.Key = _key;
                data.PersonalizationEntry = entry;
            }
            data.Data = _data;
            SaveObject(data);
        }

        /// <summary>
        /// The condition on the entry columns; each given object is bound as the next parameter.
        /// An object left null means "no such owner" when exact, else "any".
        /// </summary>
        private static string Scope(User _user, Role _role, Mandator _mandator, List<object> _values, bool _exact, string _alias = "")
        {
            List<string> conditions = new List<string>();
            Add(conditions, _alias + "tbUser_ID", _user, _values, _exact);
            Add(conditions, _alias + "tbRole_ID", _role, _values, _exact);
            Add(conditions, _alias + "tbMandator_ID", _mandator, _values, _exact);
            return conditions.Count > 0 ? string.Join(" AND ", conditions.ToArray()) : "TRUE";
        }

        private static void Add(List<string> _conditions, string _column, object _owner, List<object> _values, bool _exact)
        {
            if (_owner != null)
            {
                _conditions.Add(_column + " = @p" + _values.Count);
                _values.Add(_owner);
            }
            else if (_exact)
            {
                _conditions.Add(_column + " IS NULL");
            }
        }
    }
}
