using System;

namespace CalsaVel.Support
{
    /// <summary>
    /// Filters keyed by Id; several filters may share a Name, so the name lookups below scan in
    /// order.
    /// </summary>
    [Serializable]
    public sealed class FilterCollection : KeyedCollectionBase<string, IFilter>
    {
        /// <summary>
        /// Internal so only this assembly can build the read-only views that Search.Filters hands
        /// out.
        /// </summary>
        internal FilterCollection(KeyedCollectionBase<string, IFilter> _filters, bool _createReadonly)
            : base(_filters, _createReadonly)
        {
        }
        
        public FilterCollection() {}

        public override string GetKeyForItem(IFilter _item)
        {
            if (_item == null)
            {
                throw new ArgumentNullException("_item");
            }

            return _item.Id;
        }

        /// <summary>
        /// finds the index of the filter with the given name
        /// </summary>
        public int IndexOf(string _filterName)
        {
            int index = -1;

            for (int i = 0; i < Count; i++)
            {
                // Ordinal, case-sensitive match; a null name throws here since Equals is called on
                // it.
                if (_filterName.Equals(this[i].Name, StringComparison.Ordinal))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// checks whether there is a filter with the given name in the collecion
        /// </summary>
        public bool ContainsName(string _filterName)
        {
            return IndexOf(_filterName) != -1;
        }

        /// <summary>
        /// counts how often the given filter name occurs in the collection
        /// </summary>
        public int GetFilterCount(string _filterName)
        {
            // Searcher uses this count to reject searches that hold a single-use filter more than
            // once.
            int count = 0;

            foreach (IFilter filter in this)
            {
                if (_filterName.Equals(filter.Name, StringComparison.Ordinal))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// returns a filter with the given name from the collection.
        /// returns null if there's no filter with that name
        /// </summary>
        public IFilter GetFilter(string _filterName)
        {
            if (_filterName == null)
            {
                throw new ArgumentNullException("_filterName");
            }

            // When several filters share a name, the first in collection order is returned.
            foreach (IFilter filter in this)
            {
                if (_filterName.Equals(filter.Name, StringComparison.Ordinal))
                {
                    return filter;
                }
            }
            
            return null;
        }
    }
}
