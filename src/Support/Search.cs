/*
 * Holds one search tree: filters keyed by Id, a bounded list of sort commands, and lazily created
 * child searches that share the parent's meta search id. Filters and ChildSearches return
 * collections built with the read-only flag, while this class changes its own lists through
 * AddFilter, RemoveFilter, AddSearch and RemoveSearch. Clone rebuilds filters, their parameters
 * and the child tree. UpdateFiltersRecursive walks the same tree to add parameters that meta
 * filters define but stored filters lack. SelectTopNumber is not serialized and returns to -1
 * after deserialization.
 */
using System;
using System.Collections.Generic;

namespace CalsaVel.Support
{
    [Serializable]
    sealed class Search : ISearch
    {
        /// <summary>
        /// By default only one sort command is kept, so adding one on a different field pushes the
        /// previous one out.
        /// </summary>
        const int DefaultSortCommandsLimit = 1;
        /// <summary>
        /// -1 is only ever the starting value; the SelectTopNumber setter rejects negatives, so
        /// once changed it returns to -1 only through deserialization.
        /// </summary>
        public const int DefaultSelectTopNumber = -1;

        [NonSerialized]
        int selectTopNumber = DefaultSelectTopNumber;

        public Search(string _metaId, string _id)
        {
            this._id = _id;
            this._metaId = _metaId;
            _filters = new FilterCollection();
            _sortCommands = new LinkedList<SortCommand>();
            _sortCommandsLimit = DefaultSortCommandsLimit;
            _searches = null;
        }
        
        public Search(string _metaId): this(_metaId, Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Copies ids and clones filters with their parameters, but child searches are not copied
        /// and _searches starts null. The sort list is taken by reference when the source's
        /// SortCommands is a LinkedList&lt;SortCommand&gt;, so both searches then share it.
        /// </summary>
        public Search(ISearch _search)
        {
            _id = _search.Id;
            _metaId = _search.MetaId;
            _filters = CloneFilters(_search.Filters);
            _sortCommands = _search.SortCommands as LinkedList<SortCommand>;
            _sortCommandsLimit = _search.SortCommandsLimit;
            _searches = null;
        }

        readonly string _id;
        readonly string _metaId;
        FilterCollection _filters;
        readonly LinkedList<SortCommand> _sortCommands;
        int _sortCommandsLimit;
        SearchCollection _searches;

        #region ISearch Members

        public string Id
        {
            get { return _id; }
        }

        public string MetaId
        {
            get { return _metaId; }
        }

        /// <summary>
        /// If a filter with _filterId already exists it is returned unchanged and the other
        /// arguments are ignored; otherwise a new Filter is stored with the given flags. The other
        /// overloads funnel here, using a new Guid id when none is given, Enabled true and
        /// IsInSimpleSearch false by default.
        /// </summary>
        public IFilter AddFilter(string _filterId, string _filterName, string _expressionName,
            FilterParameterCollection _filterParameters, bool _enabled, bool _isInSimpleSearch)
        {
            IFilter filter;
            
            if (!_filters.TryGetValue(_filterId, out filter))
            {
                filter = new Filter(_filterId, _filterName, _expressionName, _filterParameters);
                filter.Enabled = _enabled;
                filter.IsInSimpleSearch = _isInSimpleSearch;
                _filters.Add(filter);
            }

            return filter;
        }

        public IFilter AddFilter(string _filterId, string _filterName, string _expressionName,
            FilterParameterCollection _filterParameters, bool _enabled)
        {
            return AddFilter(_filterId, _filterName, _expressionName, _filterParameters, _enabled, false);
        }

        public IFilter AddFilter(string _filterId, string _filterName, string _expressionName,
            FilterParameterCollection _filterParameters)
        {
            return AddFilter(_filterId, _filterName, _expressionName, _filterParameters, true);
        }
        
        public IFilter AddFilter(string _filterName, string _expressionName,
            FilterParameterCollection _filterParameters)
        {
            return AddFilter(Guid.NewGuid().ToString(), _filterName, _expressionName, _filterParameters, true);
        }

        /// <summary>
        /// Passes null as the expression name, so UpdateFilter will not look for a child meta
        /// filter for this filter.
        /// </summary>
        public IFilter AddFilter(string _filterName, FilterParameterCollection _filterParameters)
        {
            return AddFilter(Guid.NewGuid().ToString(), _filterName, null, _filterParameters, true);
        }

        /// <summary>
        /// Keeps the given filter's Id, so when that Id is already present the stored filter is
        /// returned rather than the argument.
        /// </summary>
        public IFilter AddFilter(IFilter _filter)
        {
            return AddFilter(_filter.Id, _filter.Name, _filter.ExpressionName, _filter.Parameters,
                _filter.Enabled, _filter.IsInSimpleSearch);
        }

        public IFilter AddFilter(string _filterName, IMetaSearch _metaSearch)
        {
            if (_filterName == null)
            {
                throw new ArgumentNullException("_filterName");
            }
            
            if (_metaSearch == null)
            {
                throw new ArgumentNullException("_metaSearch");
            }
            
            IFilter filter;
            // The filter is named after the meta filter and gets that meta filter's blank
            // parameters; a null lookup result throws InvalidOperationException naming both the
            // filter and the meta search.
            IMetaFilter metaFilter = _metaSearch.MetaFilters[_filterName];

            if (metaFilter != null)
            {
                FilterParameterCollection filterParameters = metaFilter.CreateBlankParameters();
                filter = AddFilter(_filterName, filterParameters);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Filter '{0}' is not defined in meta search '{1}'.",
                    _filterName, _metaSearch.Id));
            }

            return filter;
        }
        
        public bool RemoveFilter(string _filterId)
        {
            return _filters.Remove(_filterId);
        }

        public void ClearFilters()
        {
            _filters.Clear();
        }

        /// <summary>
        /// Clears this search's filters, then recurses into every descendant; the child searches
        /// themselves stay, only their filters go.
        /// </summary>
        public void ClearAllFiltersIncludingChildSearches()
        {
            _filters.Clear();

            foreach (ISearch search in ChildSearches)
            {
                search.ClearAllFiltersIncludingChildSearches();
            }
        }
        
        public FilterCollection Filters
        {
            get { return new FilterCollection(_filters, true); }
        }
        
        public void RemoveFilterByName(string _filterName)
        {
            // Ids are gathered first so _filters is not changed while it is being enumerated. Name
            // matching is ordinal and exact.
            IList<string> filtersToRemove = new List<string>();

            foreach (IFilter filter in _filters)
            {
                if (filter.Name.Equals(_filterName))
                {
                    filtersToRemove.Add(filter.Id);
                }
            }

            foreach (string id in filtersToRemove)
            {
                RemoveFilter(id);
            }
        }

        /// <summary>
        /// Looks at this search and only its direct children, not grandchildren, collecting every
        /// filter whose name matches ordinally into a new collection.
        /// </summary>
        public FilterCollection GetFilterFromSearchOrChildSearch(string _filterName)
        {
            FilterCollection filterResult = new FilterCollection();
            GetFiltersFromSearch(filterResult, this, _filterName);

            if (_searches != null)
            {
                foreach (ISearch search in _searches)
                {
                    GetFiltersFromSearch(filterResult, search, _filterName);
                }
            }

            return filterResult;
        }

        private void GetFiltersFromSearch(FilterCollection _filterResult, ISearch _search, string _filterName)
		{
			foreach (IFilter filter in _search.Filters)
			{
				if (_filterName.Equals(filter.Name))
				{
					_filterResult.Add(filter);
				}
			}
		}

        #endregion

        #region ISortableSearch Members

        /// <summary>
        /// Does nothing when the limit is 0. Otherwise any command on the same field is dropped,
        /// the new one goes to the front and the tail is trimmed. With limit 2 and list [A, B],
        /// adding C gives [C, A, B] and then [C, A]; adding A again then gives [A, C].
        /// </summary>
        public void AddSortCommand(SortCommand _command)
        {
            if (_sortCommandsLimit > 0)
            {
                RemoveSortCommandWithSameField(_command);
                _sortCommands.AddFirst(_command);
                EnsureSortCommandsLimit();
            }
        }

        /// <summary>
        /// Returns the live list itself, newest command first.
        /// </summary>
        public IEnumerable<SortCommand> SortCommands
        {
            get { return _sortCommands; }
        }

        public void ClearSortCommands()
        {
            _sortCommands.Clear();
        }

        #endregion

        #region ITreeSearch Members

        public ISearch AddSearch()
        {
            return AddSearch(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Reuses an existing child with that id. A new child gets this search's meta id and
        /// current SortCommandsLimit, but none of its filters or sort commands.
        /// </summary>
        public ISearch AddSearch(string _searchId)
        {
            ISearch search;
            
            if (!Searches.TryGetValue(_searchId, out search))
            {
                search = new Search(_metaId, _searchId);
                search.SortCommandsLimit = SortCommandsLimit;
                Searches.Add(search);
            }

            return search;
        }

        /// <summary>
        /// Adds the given search as it is, without changing its meta id or limit.
        /// </summary>
        public ISearch AddSearch(ISearch _childSearch)
        {
            Searches.Add(_childSearch);
            return _childSearch;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies the _sortCommands reference, so clone and original share one sort
        /// list; filters and child searches are then replaced with clones. Filters here still reads
        /// the original's _filters, because that field was copied by reference.
        /// </summary>
        public ISearch Clone()
        {
            Search clonedSearch = (Search)MemberwiseClone();
            clonedSearch._filters = CloneFilters(clonedSearch.Filters);
            clonedSearch._searches = CloneChildSearches(clonedSearch._searches);
            return clonedSearch;
        }

        #endregion

        /// <summary>
        /// Returns null for a null input, so the clone's child list stays absent. Each child is
        /// cloned recursively through its own Clone.
        /// </summary>
        SearchCollection CloneChildSearches(SearchCollection _collection)
        {
            SearchCollection clonedCollection = null;
            
            if (_collection != null)
            {
                clonedCollection = new SearchCollection();

                foreach (ISearch search in _collection)
                {
                    clonedCollection.Add(search.Clone());
                }
            }

            return clonedCollection;
        }

        /// <summary>
        /// Filter.Clone is shallow, so each cloned filter's Parameters is replaced with a
        /// parameter-by-parameter copy; setting a value on the clone leaves the original's value
        /// unchanged.
        /// </summary>
        FilterCollection CloneFilters(FilterCollection _collection)
        {
            FilterCollection clonedCollection = new FilterCollection();

            foreach (IFilter filter in _collection)
            {
                IFilter clonedFilter = (IFilter)filter.Clone();
                clonedFilter.Parameters = CloneParameters(clonedFilter.Parameters);

                clonedCollection.Add(clonedFilter);
            }

            return clonedCollection;
        }

        FilterParameterCollection CloneParameters(FilterParameterCollection _collection)
        {
            FilterParameterCollection clonedCollection = new FilterParameterCollection();

            foreach (IFilterParameter parameter in _collection)
            {
                clonedCollection.Add(parameter.Clone() as IFilterParameter);
            }

            return clonedCollection;
        }

        /// <summary>
        /// Removes a direct child by id only; reading Searches creates the child list if it did not
        /// exist yet.
        /// </summary>
        public bool RemoveSearch(string _searchId)
        {
            return Searches.Remove(_searchId);
        }
        
        public SearchCollection ChildSearches
        {
            get { return new SearchCollection(_searches, true); }
        }

        public int SortCommandsLimit
        {
            get { return _sortCommandsLimit; }
            // Negative values throw. A smaller limit trims the oldest commands at once, and 0
            // empties the list and makes AddSortCommand ignore later commands.
            set 
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _sortCommandsLimit = value;
                EnsureSortCommandsLimit();
            }
        }

        public int SelectTopNumber
        {
            get { return selectTopNumber; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                
                selectTopNumber = value;
            }
        }

        /// <summary>
        /// Returns true when any filter in this search or in any descendant gained parameters. Only
        /// filters whose Name is a key in _metaFilters are touched, and a null collection changes
        /// nothing. Each child must be a Search, since the foreach casts to that class.
        /// </summary>
        public bool UpdateFiltersRecursive(MetaFilterCollection _metaFilters)
        {
            bool changed = false;
            
            if (_metaFilters != null)
            {
                foreach (IFilter filter in Filters)
                {
                    if (_metaFilters.ContainsKey(filter.Name))
                    {
                        IMetaFilter metaFilter = _metaFilters[filter.Name];
                        
                        if (UpdateFilter(filter, metaFilter))
                        {
                            changed = true;
                        }
                    }
                }

                foreach (Search search in ChildSearches)
                {
                    if (search.UpdateFiltersRecursive(_metaFilters))
                    {
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Adds each blank meta-filter parameter whose name the filter lacks, matched by name
        /// lookup; existing parameters keep their values. If ExpressionName names a child meta
        /// filter, that child's parameters are merged into the same filter. E.g. meta parameters
        /// From and To against a filter holding only From add To and return true.
        /// </summary>
        bool UpdateFilter(IFilter _filter, IMetaFilter _metaFilter)
        {
            // update the filter parameters
            bool changed = false;
            FilterParameterCollection metaFilterParameters = _metaFilter.CreateBlankParameters();

            foreach (IFilterParameter param in metaFilterParameters)
            {
                if (_filter.Parameters[param.Name] == null)
                {
                    _filter.Parameters.Add(param);
                    changed = true;
                }
            }
            
            // update the child filter recursively
            if (!string.IsNullOrEmpty(_filter.ExpressionName) && _metaFilter.ChildMetaFilters.ContainsKey(_filter.ExpressionName))
            {
                IMetaFilter childMetaFilter = _metaFilter.ChildMetaFilters[_filter.ExpressionName];

                if (UpdateFilter(_filter, childMetaFilter))
                {
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// creates and adds a filter with _filterName and _parameterName and
        /// sets the value of the filter parameter to _value.
        /// </summary>
        public void AddFilterWithParameter(string _filterName, string _parameterName, object _value, IMetaSearch _metaSearch)
        {
            IMetaFilter metaFilter = _metaSearch.MetaFilters[_filterName];
            FilterParameterCollection filterParameters = metaFilter.CreateBlankParameters();

            filterParameters[_parameterName].Value = _value;
            AddFilter(_filterName, filterParameters);
        }

        /// <summary>
        /// Creates the child list on first use, so code reading children through this property
        /// never sees null.
        /// </summary>
        SearchCollection Searches
        {
            get
            {
                if (_searches == null)
                {
                    _searches = new SearchCollection();
                }

                return _searches;
            }
        }

        /// <summary>
        /// Removes at most one command with the same ordinal field; the break right after Remove
        /// ends the loop before the enumerator is used again.
        /// </summary>
        void RemoveSortCommandWithSameField(SortCommand _sortCommand)
        {
            foreach (SortCommand command in _sortCommands)
            {
                if (string.Equals(command.SortField, _sortCommand.SortField, StringComparison.Ordinal))
                {
                    _sortCommands.Remove(command);
                    break;
                }
            }
        }

        /// <summary>
        /// Trims from the end, which holds the oldest commands because AddSortCommand inserts at
        /// the front.
        /// </summary>
        void EnsureSortCommandsLimit()
        {
            while (_sortCommands.Count > _sortCommandsLimit)
            {
                _sortCommands.RemoveLast();
            }
        }

        /// <summary>
        /// Field initializers do not run during deserialization and selectTopNumber is
        /// NonSerialized, so it would otherwise be 0; this resets it to -1.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext _context)
        {
            selectTopNumber = DefaultSelectTopNumber;
        }
    }
}
