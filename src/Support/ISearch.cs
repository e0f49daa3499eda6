/*
 * Defines a mutable search tree in which each search holds filters, sort commands, child searches
 * and limits on sort commands and returned rows. Filters are added through overloads that range
 * from id, name, expression, parameters and flags down to a name with a meta search. They are
 * removed by id or by name. Child searches nest, and the recursive clear and update members walk
 * the whole tree.
 */
using System.Collections.Generic;

namespace CalsaVel.Support
{
	public interface ISearch
	{
		string Id { get; }
		string MetaId { get; }
		IFilter AddFilter(string _filterId, string _filterName, string _expressionName, FilterParameterCollection _filterParameters, bool _enabled, bool _isInSimpleSearch);
		IFilter AddFilter(string _filterId, string _filterName, string _expressionName, FilterParameterCollection _filterParameters, bool _enabled);
		IFilter AddFilter(string _filterId, string _filterName, string _expressionName, FilterParameterCollection _filterParameters);
		IFilter AddFilter(string _filterName, string _expressionName, FilterParameterCollection _filterParameters);
		IFilter AddFilter(string _filterName, FilterParameterCollection _filterParameters);
		IFilter AddFilter(IFilter _filter);
		IFilter AddFilter(string _filterName, IMetaSearch _metaSearch);
		bool RemoveFilter(string _filterId);
		void ClearFilters();
		void ClearAllFiltersIncludingChildSearches();
		FilterCollection Filters { get; }

		/// <summary>
		/// Unlike RemoveFilter, this returns nothing, so a caller cannot tell whether any filter
		/// matched the name.
		/// </summary>
		void RemoveFilterByName(string _filterName);

		/// <summary>
		/// Returns a collection, so one name may match several filters across this search and its
		/// children.
		/// </summary>
		FilterCollection GetFilterFromSearchOrChildSearch(string _filterName);

		void AddSortCommand(SortCommand _command);
		IEnumerable<SortCommand> SortCommands { get; }
		void ClearSortCommands();

		ISearch AddSearch();
		ISearch AddSearch(string _id);
		ISearch AddSearch(ISearch _childSearch);
		ISearch Clone();
		bool RemoveSearch(string _id);

		void AddFilterWithParameter(string _filterName, string _parameterName, object _value, IMetaSearch _metaSearch);

		SearchCollection ChildSearches { get; }
		int SortCommandsLimit { get; set; }
		int SelectTopNumber { get; set; }

		bool UpdateFiltersRecursive(MetaFilterCollection _metaFilters);
	}
}
