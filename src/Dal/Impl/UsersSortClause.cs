using System;
using System.Text.RegularExpressions;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The ORDER BY clause of the user, team, company and calendar DAOs from a sort column and
    /// direction given by a caller: a column name can't be a parameter, so only a plain identifier
    /// is taken and any other is refused.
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
    }
}
