using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Collects the conditions of a case query and the values they bind, in the order of the
    /// parameters @p0, @p1, ... that AbstractDAO binds them to.
    /// </summary>
    internal class CaseQueryFilter
    {
        private static readonly Regex identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
        private readonly List<string> conditions = new List<string>();
        private readonly List<object> values = new List<object>();

        public object[] Values { get { return values.ToArray(); } }

        /// <summary>
        /// Adds a value and returns the parameter name it is bound to.
        /// </summary>
        public string P(object _value)
        {
            values.Add(_value);
            return "@p" + (values.Count - 1);
        }

        public CaseQueryFilter Add(string _condition)
        {
            conditions.Add(_condition);
            return this;
        }

        public string Where
        {
            get { return conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conditions.ToArray()); }
        }

        /// <summary>
        /// Limits to cases (alias c, category alias sc) of the categories in the list (ids or
        /// categories), of the mandator and, unless private ones are wanted, to public cases. A
        /// null list or mandator does not limit.
        /// </summary>
        public CaseQueryFilter Scope(IList _categories, Mandator _mandator, bool _includePrivate)
        {
            if (_categories != null) Add("c.tbSupportCategory_ID = ANY(" + P(Ids(_categories)) + ")");
            if (_mandator != null) Add("sc.tbMandator_ID = " + P(_mandator.Id));
            if (!_includePrivate) Add("c.isPrivate = false");
            return this;
        }

        public CaseQueryFilter Period(string _column, DateTime _start, DateTime _end)
        {
            return Add(_column + " >= " + P(_start)).Add(_column + " <= " + P(_end));
        }

        /// <summary>
        /// Wraps the query so that it can be sorted by any of its column names and cut to the first
        /// rows (a top of 0 or less keeps all rows).
        /// </summary>
        public string Sorted(string _sql, string _sortColumn, string _sortOrder, string _defaultColumn, int _top)
        {
            return "SELECT * FROM (" + _sql + ") q" + OrderBy(_sortColumn, _sortOrder, _defaultColumn) + (_top > 0 ? " LIMIT " + P(_top) : string.Empty);
        }

        /// <summary>
        /// The ids of a list of objects or ids, as a bigint[] value; a Persistent item gives its id,
        /// anything else is converted to long, and null gives an empty array.
        /// </summary>
        public static long[] Ids(IEnumerable _items)
        {
            ArrayList ids = new ArrayList();
            if (_items != null)
            {
                foreach (object item in _items)
                {
                    Persistent persistent = item as Persistent;
                    ids.Add(persistent != null ? persistent.Id : Convert.ToInt64(item));
                }
            }
            return (long[])ids.ToArray(typeof(long));
        }

        public static bool IsColumn(string _name)
        {
            return _name != null && identifier.IsMatch(_name);
        }

        /// <summary>
        /// An ORDER BY clause over the columns of a query wrapped as "SELECT * FROM (...) q"; a sort
        /// column that is not a plain column name gives the default column.
        /// </summary>
        public static string OrderBy(string _sortColumn, string _sortOrder, string _defaultColumn)
        {
            // A sort column may carry its direction, as in "dateCreated DESC".
            string[] parts = (_sortColumn ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2) _sortOrder = parts[1];
            string column = parts.Length > 0 && parts.Length <= 2 && IsColumn(parts[0]) ? parts[0] : _defaultColumn;
            return " ORDER BY " + column + ("desc".Equals(_sortOrder, StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
        }
    }
}
