/*
 * Adds filters to one search from the blank parameters a meta search defines, setting a single
 * parameter value per call. The search is held by reference, so filters land in the caller's
 * search. The meta search is the result of Clone, and SetContextForFilter writes to that instance.
 */
using System;

namespace CalsaVel.Support
{
    [Serializable]
    sealed class SearchFilterBuilder : ISearchFilterBuilder
    {
        readonly IMetaSearch metaSearch;
        readonly ISearch search;
        public SearchFilterBuilder(IMetaSearch _metaSearch, ISearch _search)
        {
            metaSearch = _metaSearch.Clone();
            search = _search;
        }

        public IMetaSearch MetaSearch
        {
            get { return metaSearch; }
        }

        public ISearch Search
        {
            get { return search; }
        }

        /// <summary>
        /// The filter gets the meta filter's name, a new Guid id and no expression name.
        /// </summary>
        public void AddFilter(string _filterName, string _parameterName, object _parameterValue)
        {
            IMetaFilter metaFilter = metaSearch.MetaFilters[_filterName];
            FilterParameterCollection filterParameters = metaFilter.CreateBlankParameters();

            filterParameters[_parameterName].Value = _parameterValue;
            search.AddFilter(metaFilter.Name, filterParameters);
        }

        /// <summary>
        /// The child meta filter's name becomes the filter's expression name, and its parameters,
        /// not the parent's, are the ones stored.
        /// </summary>
        public void AddChildFilter(string _filterName, string _childFilterName, string _parameterName, object _parameterValue)
        {
            IMetaFilter metaFilter = metaSearch.MetaFilters[_filterName];
            IMetaFilter childMetaFilter = metaFilter.ChildMetaFilters[_childFilterName];
            FilterParameterCollection filterParameters = childMetaFilter.CreateBlankParameters();

            filterParameters[_parameterName].Value = _parameterValue;
            search.AddFilter(metaFilter.Name, childMetaFilter.Name, filterParameters);
        }

        public void AddCustomAttributeFilter(string _filterName, long _customAttributeTemplateId, object _parameterValue)
        {
            IMetaFilter metaFilter = metaSearch.MetaFilters[_filterName];
            // Child meta filters for custom attributes are keyed by the template id as text, e.g.
            // 42 looks up "42".
            IMetaFilter childMetaFilter = metaFilter.ChildMetaFilters[_customAttributeTemplateId.ToString()];
            FilterParameterCollection filterParameters = childMetaFilter.CreateBlankParameters();

            // Only the second parameter is filled, converted to its declared type; e.g. "7" into
            // an Int64 parameter becomes 7L.
            filterParameters[1].Value = Convert.ChangeType(_parameterValue, filterParameters[1].Type);
            search.AddFilter(metaFilter.Name, childMetaFilter.Name, filterParameters);
        }

        public void SetContextForFilter(string _filterName, object _contextValue)
        {
            metaSearch.MetaFilters[_filterName].Context = _contextValue;
        }
    }
}
