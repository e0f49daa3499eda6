using System.Collections;
using System.Data;
using CalsaVel.Domain.PersistenceSupport;
using Spring.Dao;
using Spring.Data.Common;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Base of the DAO implementations: loads and saves through the persistence template, and runs
    /// SQL whose values are bound, in order, to the parameters @p0, @p1, ... A Persistent value is
    /// bound as its id.
    /// </summary>
    public abstract class AbstractDAO
    {
        public IPersistenceTemplate PersistenceTemplate { get; set; }

        /// <summary>
        /// Throws EmptyResultDataAccessException when no row has the id.
        /// </summary>
        protected T LoadById<T>(long _id) where T : Persistent
        {
            Persistent persistent = PersistenceTemplate.LoadObjectById(typeof(T), _id);
            if (persistent == null) throw new EmptyResultDataAccessException(typeof(T).Name + " " + _id + " not found");
            return (T)persistent;
        }

        protected void SaveObject(Persistent _persistent)
        {
            PersistenceTemplate.SaveObject(_persistent);
        }

        protected void DeleteObject(Persistent _persistent)
        {
            PersistenceTemplate.DeleteObject(_persistent);
        }

        /// <summary>
        /// Loads the objects of type T from a full SELECT whose columns are those of T's table.
        /// </summary>
        protected IList LoadCollection<T>(string _sql, params object[] _values) where T : Persistent
        {
            return PersistenceTemplate.LoadObjectCollectionByQuery(typeof(T), _sql, Parameters(_values));
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when no row matches, and
        /// IncorrectResultSizeDataAccessException when more than one does.
        /// </summary>
        protected T LoadSingle<T>(string _sql, params object[] _values) where T : Persistent
        {
            IList list = LoadCollection<T>(_sql, _values);
            if (list.Count == 0) throw new EmptyResultDataAccessException(typeof(T).Name + " not found");
            if (list.Count > 1) throw new IncorrectResultSizeDataAccessException(list.Count + " rows of " + typeof(T).Name + " found where one was expected");
            return (T)list[0];
        }

        protected DataTable Query(string _sql, params object[] _values)
        {
            return PersistenceTemplate.DataTableCreateWithParams(CommandType.Text, _sql, Parameters(_values));
        }

        protected int Execute(string _sql, params object[] _values)
        {
            return PersistenceTemplate.ExecuteNonQuery(CommandType.Text, _sql, Parameters(_values));
        }

        protected object Scalar(string _sql, params object[] _values)
        {
            return PersistenceTemplate.ExecuteScalar(CommandType.Text, _sql, Parameters(_values));
        }

        private IDbParameters Parameters(object[] _values)
        {
            IDbParameters parameters = PersistenceTemplate.CreateDbParameters();
            for (int i = 0; i < _values.Length; i++)
            {
                Persistent persistent = _values[i] as Persistent;
                parameters.AddWithValue("p" + i, persistent != null ? (object)persistent.Id : _values[i]);
            }
            return parameters;
        }
    }
}
