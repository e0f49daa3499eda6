using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using CalsaVel.Domain.PersistenceSupport;
using Npgsql;
using Spring.Context;
using Spring.Dao;
using Spring.Data.Common;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// IPersistenceTemplate on PostgreSQL through Npgsql. Objects are mapped from [PersistentClass]
    /// (table, primary key, fetch depth) and [PersistentProperty]: a FIELD is a column, an FK column
    /// holds the id of the referenced object and COLLECTION properties are no columns. Identifiers
    /// are written unquoted, so PostgreSQL folds them to lower case (the columns of INSERT and
    /// UPDATE in that folded form, quoted), and result columns are matched without regard to case.
    /// Each call opens its own connection.
    /// A load reads the references of an object to the fetch depth of the type asked for; deeper
    /// ones are read on their first use (Persistent.LoadLazy) through the subclass that
    /// LazyProxyFactory builds, or at once where the type or property can't be overridden. Within
    /// one load an object is read once, so cycles end.
    /// </summary>
    public class PostgreSqlPersistenceTemplate : IPersistenceTemplate
    {
        /// <summary>
        /// SQLSTATE of a foreign key violation.
        /// </summary>
        private const string FOREIGN_KEY_VIOLATION = "23503";

        private readonly Dictionary<Type, Mapping> mappings = new Dictionary<Type, Mapping>();

        public IDbProvider DbProvider { get; set; }

        public IApplicationContext ApplicationContext { get; set; }

        #region IAdoOperations

        public IDbParameters CreateDbParameters()
        {
            return new DbParameters(DbProvider);
        }

        public DataTable DataTableCreateWithParams(CommandType _commandType, string _sql, IDbParameters _parameters)
        {
            using (IDbConnection connection = DbProvider.CreateConnection())
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter((NpgsqlCommand)Command(connection, _commandType, _sql, _parameters)))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public int ExecuteNonQuery(CommandType _commandType, string _sql, IDbParameters _parameters)
        {
            using (IDbConnection connection = DbProvider.CreateConnection())
            using (IDbCommand command = Command(connection, _commandType, _sql, _parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(CommandType _commandType, string _sql, IDbParameters _parameters)
        {
            using (IDbConnection connection = DbProvider.CreateConnection())
            using (IDbCommand command = Command(connection, _commandType, _sql, _parameters))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Opens the connection and gives the command copies of the parameters, so that one
        /// IDbParameters serves several commands. A Persistent value is bound as its id, an enum
        /// as its number.
        /// </summary>
        private static IDbCommand Command(IDbConnection _connection, CommandType _commandType, string _sql, IDbParameters _parameters)
        {
            _connection.Open();
            IDbCommand command = _connection.CreateCommand();
            command.CommandType = _commandType;
            command.CommandText = _sql;
            for (int i = 0; _parameters != null && i < _parameters.Count; i++)
            {
                NpgsqlParameter parameter = ((NpgsqlParameter)_parameters[i]).Clone();
                if (parameter.Value is Persistent) parameter.Value = ((Persistent)parameter.Value).Id;
                if (parameter.Value is Enum) parameter.Value = Convert.ChangeType(parameter.Value, Enum.GetUnderlyingType(parameter.Value.GetType()));
                command.Parameters.Add(parameter);
            }
            return command;
        }

        #endregion

        public IConditionBuilder CreateConditionBuilder()
        {
            return CreateConditionBuilder(ConditionStatementTypes.WHERE);
        }

        /// <summary>
        /// The statement reads the same in a WHERE, HAVING or JOIN block.
        /// </summary>
        public IConditionBuilder CreateConditionBuilder(ConditionStatementTypes _conditionStatement)
        {
            return new PostgreSqlConditionBuilder(CreateDbParameters());
        }

        /// <summary>
        /// Objects are not kept between calls (each load has its own identity map), so there is no
        /// cache to reset.
        /// </summary>
        public void ResetCache(Type _type)
        {
        }

        /// <summary>
        /// Returns null when no row has the id.
        /// </summary>
        public Persistent LoadObjectById(Type _type, long _id)
        {
            return Load(_type, _id, new Graph(MappingOf(_type).Class.FetchDepth), 0);
        }

        /// <summary>
        /// Returns null when no row matches and throws IncorrectResultSizeDataAccessException when
        /// more than one does.
        /// </summary>
        public Persistent LoadObjectByQuery(Type _type, string _commandText, IDbParameters _parameters)
        {
            return Single(_type, LoadObjectCollectionByQuery(_type, _commandText, _parameters));
        }

        /// <summary>
        /// Same result rules as LoadObjectByQuery.
        /// </summary>
        public Persistent LoadObjectByConditional(Type _type, IConditionBuilder _condition)
        {
            return Single(_type, LoadObjectCollectionByConditional(_type, _condition));
        }

        /// <summary>
        /// Inserts a transient object (its Id is then the new key), else updates its row (a class
        /// without columns has nothing to update). A null or transient reference is stored as NULL.
        /// </summary>
        public void SaveObject(Persistent _persistent)
        {
            Mapping mapping = MappingOf(_persistent.GetType());
            IDbParameters parameters = CreateDbParameters();
            List<string> columns = new List<string>();
            foreach (Column field in mapping.Fields)
            {
                columns.Add(Quoted(field.Name));
                parameters.AddWithValue("p" + parameters.Count, field.Property.GetValue(_persistent, null));
            }
            foreach (Column reference in mapping.References)
            {
                columns.Add(Quoted(reference.Name));
                long id = ReferenceId(_persistent, reference);
                parameters.AddWithValue("p" + parameters.Count, id == Persistent.TRANSIENT_ID ? (object)DBNull.Value : id);
            }

            PersistentClass persistentClass = mapping.Class;
            if (!_persistent.isPersistent())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < columns.Count; i++) values.Add("@p" + i);
                string sql = "INSERT INTO " + persistentClass.TableName
                             + (columns.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", values) + ")")
                             + " RETURNING " + persistentClass.PkName;
                _persistent.Id = Convert.ToInt64(ExecuteScalar(CommandType.Text, sql, parameters));
            }
            else if (columns.Count > 0)
            {
                List<string> assignments = new List<string>();
                for (int i = 0; i < columns.Count; i++) assignments.Add(columns[i] + " = @p" + i);
                parameters.AddWithValue("p" + parameters.Count, _persistent.Id);
                ExecuteNonQuery(CommandType.Text, "UPDATE " + persistentClass.TableName + " SET " + string.Join(", ", assignments)
                                                  + " WHERE " + persistentClass.PkName + " = @p" + columns.Count, parameters);
            }
        }

        public void DeleteObject(Persistent _persistent)
        {
            PersistentClass persistentClass = MappingOf(_persistent.GetType()).Class;
            DeleteByIdFromTable(_persistent.Id, persistentClass.PkName, persistentClass.TableName);
        }

        /// <summary>
        /// Throws PersistentReferenceViolationException when other rows still refer to the row.
        /// </summary>
        public void DeleteByIdFromTable(long _id, string _idColumn, string _table)
        {
            IDbParameters parameters = CreateDbParameters();
            parameters.AddWithValue("p0", _id);
            try
            {
                ExecuteNonQuery(CommandType.Text, "DELETE FROM " + _table + " WHERE " + _idColumn + " = @p0", parameters);
            }
            catch (PostgresException e) when (e.SqlState == FOREIGN_KEY_VIOLATION)
            {
                throw new PersistentReferenceViolationException("Row " + _id + " of " + _table + " is still referred to", e);
            }
        }

        /// <summary>
        /// The ids of the objects, comma separated; "0" (the transient id, which no row has) for an
        /// empty collection, so that "IN (...)" stays valid.
        /// </summary>
        public string CreateIdListFromPersistentCollection(IList _persistentCollection)
        {
            List<string> ids = new List<string>();
            foreach (Persistent persistent in _persistentCollection) ids.Add(persistent.Id.ToString(CultureInfo.InvariantCulture));
            return ids.Count == 0 ? Persistent.TRANSIENT_ID.ToString(CultureInfo.InvariantCulture) : string.Join(",", ids);
        }

        /// <summary>
        /// _commandText is a full SELECT whose columns are those of the type's table.
        /// </summary>
        public IList LoadObjectCollectionByQuery(Type _type, string _commandText, IDbParameters _parameters)
        {
            DataTable table = DataTableCreateWithParams(CommandType.Text, _commandText, _parameters);
            Graph graph = new Graph(MappingOf(_type).Class.FetchDepth);
            ArrayList list = new ArrayList();
            foreach (DataRow row in table.Rows) list.Add(Map(_type, row, graph, 0));
            return list;
        }

        public IList LoadObjectCollectionByConditional(Type _type, IConditionBuilder _condition)
        {
            return LoadObjectCollectionByConditional(_type, _condition, null);
        }

        /// <summary>
        /// _orderByStatement is what follows ORDER BY, e.g. "dateCreated DESC".
        /// </summary>
        public IList LoadObjectCollectionByConditional(Type _type, IConditionBuilder _condition, string _orderByStatement)
        {
            string sql = "SELECT * FROM " + MappingOf(_type).Class.TableName;
            if (_condition.ConditionStatement.Length > 0) sql += " WHERE " + _condition.ConditionStatement;
            if (!string.IsNullOrEmpty(_orderByStatement)) sql += " ORDER BY " + _orderByStatement;
            return LoadObjectCollectionByQuery(_type, sql, _condition.Parameters);
        }

        public IList LoadObjectCollection(Type _type)
        {
            PersistentClass persistentClass = MappingOf(_type).Class;
            return LoadObjectCollectionByQuery(_type, "SELECT * FROM " + persistentClass.TableName + " ORDER BY " + persistentClass.PkName, null);
        }

        public IDbProvider GetDbProvider()
        {
            return DbProvider;
        }

        /// <summary>
        /// Reads the references that are still to be loaded.
        /// </summary>
        public void Initialize(Persistent _persistentObject)
        {
            _persistentObject.PersistenceTemplate = this;
            foreach (Column reference in MappingOf(_persistentObject.GetType()).References)
            {
                reference.Property.GetValue(_persistentObject, null);
            }
        }

        /// <summary>
        /// A new instance read from the stored row, with its own references.
        /// </summary>
        public Persistent CreateDeepClone(Persistent _persistentObject, Type _persistentType)
        {
            return LoadObjectById(_persistentType, _persistentObject.Id);
        }

        private static Persistent Single(Type _type, IList _list)
        {
            if (_list.Count > 1) throw new IncorrectResultSizeDataAccessException(_list.Count + " rows of " + _type.Name + " found where one was expected");
            return _list.Count == 0 ? null : (Persistent)_list[0];
        }

        private Persistent Load(Type _type, long _id, Graph _graph, int _depth)
        {
            Persistent persistent;
            if (_graph.Loaded.TryGetValue((_type, _id), out persistent)) return persistent;
            PersistentClass persistentClass = MappingOf(_type).Class;
            IDbParameters parameters = CreateDbParameters();
            parameters.AddWithValue("p0", _id);
            DataTable table = DataTableCreateWithParams(CommandType.Text, "SELECT * FROM " + persistentClass.TableName + " WHERE " + persistentClass.PkName + " = @p0", parameters);
            return table.Rows.Count == 0 ? null : Map(_type, table.Rows[0], _graph, _depth);
        }

        /// <summary>
        /// Makes the object of one row; columns the row lacks and NULL fields keep the object's
        /// defaults.
        /// </summary>
        private Persistent Map(Type _type, DataRow _row, Graph _graph, int _depth)
        {
            Mapping mapping = MappingOf(_type);
            long id = Convert.ToInt64(_row[mapping.Class.PkName]);
            Persistent persistent;
            if (_graph.Loaded.TryGetValue((_type, id), out persistent)) return persistent;
            persistent = (Persistent)Activator.CreateInstance(mapping.Proxy ?? _type, true);
            persistent.Id = id;
            persistent.PersistenceTemplate = this;
            _graph.Loaded[(_type, id)] = persistent;

            DataColumnCollection columns = _row.Table.Columns;
            foreach (Column field in mapping.Fields)
            {
                if (!columns.Contains(field.Name) || _row.IsNull(field.Name)) continue;
                field.Property.SetValue(persistent, ToPropertyType(_row[field.Name], field.Property.PropertyType), null);
            }
            foreach (Column reference in mapping.References)
            {
                if (!columns.Contains(reference.Name) || _row.IsNull(reference.Name)) continue;
                long referenceId = Convert.ToInt64(_row[reference.Name]);
                if (_depth < _graph.FetchDepth || reference.Lazy == null)
                {
                    reference.Property.SetValue(persistent, Load(reference.Property.PropertyType, referenceId, _graph, _depth + 1), null);
                }
                else
                {
                    reference.LazyId.SetValue(persistent, referenceId);
                    reference.Lazy.SetValue(persistent, true);
                }
            }
            return persistent;
        }

        /// <summary>
        /// The column name as PostgreSQL folds it when unquoted, quoted, so that a column named
        /// like a keyword (tbMessage: from, to) can be written.
        /// </summary>
        private static string Quoted(string _column)
        {
            return "\"" + _column.ToLowerInvariant() + "\"";
        }

        private static object ToPropertyType(object _value, Type _propertyType)
        {
            Type type = Nullable.GetUnderlyingType(_propertyType) ?? _propertyType;
            if (type.IsInstanceOfType(_value)) return _value;
            if (type.IsEnum) return Enum.ToObject(type, _value);
            return Convert.ChangeType(_value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The id of the referenced object, read without loading it when it is still to be loaded.
        /// </summary>
        private static long ReferenceId(Persistent _persistent, Column _reference)
        {
            if (_reference.Lazy != null && _reference.Lazy.DeclaringType.IsInstanceOfType(_persistent) && (bool)_reference.Lazy.GetValue(_persistent))
            {
                return (long)_reference.LazyId.GetValue(_persistent);
            }
            Persistent referenced = (Persistent)_reference.Property.GetValue(_persistent, null);
            return referenced == null ? Persistent.TRANSIENT_ID : referenced.Id;
        }

        private Mapping MappingOf(Type _type)
        {
            if (LazyProxyFactory.IsProxy(_type)) _type = _type.BaseType;
            lock (mappings)
            {
                Mapping mapping;
                if (mappings.TryGetValue(_type, out mapping)) return mapping;
                mapping = new Mapping();
                mapping.Class = PersistentClass.GetPersistentClass(_type);
                foreach (PersistentProperty attribute in PersistentProperty.getPersistenPropertyAttributes(_type))
                {
                    if (attribute.Type == PersistentProperty.COLLECTION) continue;
                    Column column = new Column { Name = attribute.PersistentName, Property = _type.GetProperty(attribute.TransientName) };
                    (attribute.Type == PersistentProperty.FK ? mapping.References : mapping.Fields).Add(column);
                }
                List<PropertyInfo> references = mapping.References.ConvertAll(_column => _column.Property);
                mapping.Proxy = LazyProxyFactory.Build(_type, references);
                for (int i = 0; mapping.Proxy != null && i < references.Count; i++)
                {
                    mapping.References[i].LazyId = mapping.Proxy.GetField("LazyId" + i);
                    mapping.References[i].Lazy = mapping.Proxy.GetField("Lazy" + i);
                }
                mappings[_type] = mapping;
                return mapping;
            }
        }

        /// <summary>
        /// How a persistent type maps to its table; Proxy is null when no reference can be loaded
        /// on first read.
        /// </summary>
        private class Mapping
        {
            public PersistentClass Class;
            public Type Proxy;
            public readonly List<Column> Fields = new List<Column>();
            public readonly List<Column> References = new List<Column>();
        }

        /// <summary>
        /// A column and its property; for a reference that is loaded on first read, the proxy's
        /// fields holding its id and whether it is still to be loaded.
        /// </summary>
        private class Column
        {
            public string Name;
            public PropertyInfo Property;
            public FieldInfo LazyId;
            public FieldInfo Lazy;
        }

        /// <summary>
        /// The objects read by one load, by type and id, and the depth to which it reads references.
        /// </summary>
        private class Graph
        {
            public readonly int FetchDepth;
            public readonly Dictionary<(Type, long), Persistent> Loaded = new Dictionary<(Type, long), Persistent>();

            public Graph(int _fetchDepth)
            {
                FetchDepth = _fetchDepth;
            }
        }
    }
}
