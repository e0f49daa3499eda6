/*
 * Pairs a sort field with a ListSortDirection and converts between that direction, the Web Forms
 * SortDirection and the text forms ASC and DESC.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace CalsaVel.Support
{
    [Serializable]
    public class SortCommand
    {
        const string AscendingOrder = "ASC";
        const string DescendingOrder = "DESC";
        string _sortField;
        ListSortDirection _sortDirection;

        public SortCommand(string _sortField, ListSortDirection _sortDirection)
        {
            this._sortField = _sortField;
            this._sortDirection = _sortDirection;
        }
        
        /// <summary>
        /// Web Forms Ascending maps to Ascending; every other value maps to Descending.
        /// </summary>
        public SortCommand(string _sortField, SortDirection _sortDirection)
        {
            this._sortField = _sortField;
            this._sortDirection = SortDirectionToListSortDirection(_sortDirection);
        }

        public string SortField
        {
            get { return _sortField; }
            set { _sortField = value; }
        }

        public ListSortDirection SortDirection
        {
            get
            {
                return _sortDirection; 
            }
            set { _sortDirection = value; }
        }
        
        public static string SortDirectionToString(ListSortDirection _sortDirection)
        {
            return _sortDirection == ListSortDirection.Ascending ? AscendingOrder : DescendingOrder;
        }

        public static ListSortDirection SortDirectionToListSortDirection(SortDirection _sortDirection)
        {
            return _sortDirection == System.Web.UI.WebControls.SortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
        }

        /// <summary>
        /// Null or empty gives Ascending. Text starting with DESC in any case, e.g. "desc" or
        /// "Descending", gives Descending, and anything else gives Ascending.
        /// </summary>
        public static ListSortDirection ParseSortDirection(string _sortDirection)
        {
            return !string.IsNullOrEmpty(_sortDirection) && _sortDirection.StartsWith(DescendingOrder, true, null) ?
                ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        /// <summary>
        /// Splits on spaces with empty entries dropped. The field is set only when there are
        /// exactly two tokens, and the direction is Ascending only when the last token is ASC in
        /// any case. So "Name asc" gives Name and Ascending, and "Name DESC" gives Name and
        /// Descending; unlike ParseSortDirection, the fallback here is Descending.
        /// </summary>
        public static SortCommand ParseSortExpression(string _expression)
        {
            string sortField = string.Empty;
            ListSortDirection dir = ListSortDirection.Descending;
            string[] tokens = _expression.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 2)
            {
                sortField = tokens[0];
            }
            if (AscendingOrder.Equals(tokens[tokens.Length - 1], StringComparison.OrdinalIgnoreCase))
            {
                dir = ListSortDirection.Ascending;
            }
            return new SortCommand(sortField, dir);
        }   
    }
}
