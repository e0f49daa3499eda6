using System;
using System.Collections;
using System.Text.RegularExpressions;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Helpers of the user, team, company and calendar DAOs: the ORDER BY clause from a sort column
    /// and direction given by a caller (a column name can't be a parameter, so only a plain
    /// identifier is taken), and the ids of a list of objects or ids as a bigint[] value.
    /// </summary>
    internal static class UsersSortClause
    {
        private static readonly Regex identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*(\\.[A-Za-z_][A-Za-z0-9_]*)?$");

        /// <summary>
        /// " ORDER BY column ASC|DESC", or the default column ascending when no column is given.
        /// </summary>
        public static string OrderBy(string _column, string _direction, string _defaultColumn)
        {
            string column = string.IsNullOrEmpty(_column) ? _defaultColumn : _column.Trim();
            if (string.IsNullOrEmpty(column)) return string.Empty;
            if (!identifier.IsMatch(column)) throw new ArgumentException("Invalid sort column: " + _column);
            bool descending = _direction != null && _direction.Trim().Equals("DESC", StringComparison.OrdinalIgnoreCase);
            return " ORDER BY " + column + (descending ? " DESC" : " ASC");
        }

        /// <summary>
        /// A Persistent item gives its id, anything else is converted to long; null gives an empty array.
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
    }
}
