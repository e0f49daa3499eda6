/*
 * Creates searches for registered meta searches and runs them after checking single-use filters.
 * QueryBuilder, MetaSearches and SelectTopNumberBehavior have private getters and must be set from
 * outside before use. Execute applies the top-number behavior to the search and then hands it to
 * the query builder.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CalsaVel.Support
{
    [Serializable]
    public sealed class Searcher
    {
        public IQueryBuilder QueryBuilder { private get; set; }
        public Dictionary<string, IMetaSearch> MetaSearches { private get; set; }
        public ISelectTopNumberBehavior SelectTopNumberBehavior { private get; set; }
        public ISearch CreateSearch(IMetaSearch _metaSearch)
        {
            if (_metaSearch == null) throw new ArgumentNullException("_metaSearch");
            // The meta search must be registered under its Id; the new search takes its
            // SortCommandsLimit.
            if (!MetaSearches.ContainsKey(_metaSearch.Id)) throw new ArgumentException("_metaSearch");

            ISearch search = new Search(_metaSearch.Id);
            search.SortCommandsLimit = _metaSearch.SortCommandsLimit;
            return search;
        }
        public DataTable Execute(ISearch _search)
        {
            if (Validate(_search))
            {
                SelectTopNumberBehavior.SetSelectTopNumber(_search);
                return QueryBuilder.Execute(_search);
            }

            throw new InvalidOperationException();
        }

        bool Validate(ISearch _search)
        {
            return _search != null && ValidateSingleFilters(_search);
        }

        /// <summary>
        /// A meta filter marked IsSingle may appear at most once across the whole tree. One Status
        /// filter at the root plus one in a child counts 2, so Execute throws
        /// InvalidOperationException. A MetaId missing from MetaSearches makes the dictionary
        /// lookup throw KeyNotFoundException.
        /// </summary>
        bool ValidateSingleFilters(ISearch _search)
        {
            foreach (IMetaFilter metaFilter in MetaSearches[_search.MetaId].MetaFilters)
            {
                if (metaFilter.IsSingle && GetFilterCount(_search, metaFilter) > 1)
                {
                    return false;
                }
            }

            return true;
        }

        static int GetFilterCount(ISearch _search, IMetaFilter _metaFilter)
        {
            int count = _search.Filters.GetFilterCount(_metaFilter.Name);
            
            foreach (ISearch search in _search.ChildSearches)
            {
                count += GetFilterCount(search, _metaFilter);
            }

            return count;
        }
    }
}
