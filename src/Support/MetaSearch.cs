using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace CalsaVel.Support
{
    /// <summary>
    /// A kind of search, as configured in Config/search.xml: the meta filters its searches may use
    /// and the SQL that QueryBuilder runs them with.
    /// </summary>
    [Serializable]
    public class MetaSearch : IMetaSearch
    {
        MetaFilterCollection metaFilters = new MetaFilterCollection();
        IDictionary<string, string> sortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Id { get; set; }
        public int SortCommandsLimit { get; set; }

        /// <summary>
        /// The statement up to its WHERE clause: the columns of the result and the tables (with
        /// their aliases) that the conditions of the meta filters refer to.
        /// </summary>
        public string Select { get; set; }

        /// <summary>
        /// The SQL expression that each sort field a search may give (in any case) is sorted by.
        /// </summary>
        public IDictionary<string, string> SortColumns
        {
            get { return sortColumns; }
            set { sortColumns = new Dictionary<string, string>(value, StringComparer.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// The meta filters as configured; MetaFilters finds them by name.
        /// </summary>
        public IList<IMetaFilter> Filters
        {
            set
            {
                foreach (IMetaFilter metaFilter in value)
                {
                    metaFilters.Add(metaFilter);
                }
            }
        }

        public MetaFilterCollection MetaFilters
        {
            get { return metaFilters; }
        }

        /// <summary>
        /// The meta filters with that interactive flag whose right, if they name one, the principal
        /// has.
        /// </summary>
        public MetaFilterCollection GetMetaFilters(bool _isInteractive, IPrincipal _principal)
        {
            return GetMetaFilters(delegate(IMetaFilter _metaFilter)
            {
                return _metaFilter.IsInteractive == _isInteractive
                       && (string.IsNullOrEmpty(_metaFilter.Right) || _principal.IsInRole(_metaFilter.Right));
            });
        }

        public MetaFilterCollection GetMetaFilters(Predicate<IMetaFilter> _addMetaFilter)
        {
            MetaFilterCollection result = new MetaFilterCollection();

            foreach (IMetaFilter metaFilter in metaFilters)
            {
                if (_addMetaFilter(metaFilter))
                {
                    result.Add(metaFilter);
                }
            }

            return result;
        }

        /// <summary>
        /// A copy with copies of the meta filters, so that contexts set on the copy leave this one
        /// unchanged.
        /// </summary>
        public IMetaSearch Clone()
        {
            MetaSearch clone = (MetaSearch)MemberwiseClone();
            clone.metaFilters = new MetaFilterCollection();

            foreach (MetaFilter metaFilter in metaFilters)
            {
                clone.metaFilters.Add(metaFilter.Clone());
            }

            return clone;
        }
    }
}
