namespace CalsaVel.Support
{
	/// <summary>
    /// Contains a search and a meta search to build controls for searching objects.
	/// </summary>
	public interface ISearchFilterBuilder
	{
        /// <summary>
        /// The MetaSearch passes all filters that are director search filters inside that meta search.
        /// </summary>
        IMetaSearch MetaSearch { get; }

        /// <summary>
        /// The Search represent the actual filters at that time that were added to the search.
        /// </summary>
		ISearch Search { get; }

		/// <summary>
		/// Adds the named filter to Search with a single parameter value set.
		/// </summary>
		void AddFilter(string _filterName, string _parameterName, object _parameterValue);
		/// <summary>
		/// Sets a parameter on a child filter of the named filter.
		/// </summary>
		void AddChildFilter(string _filterName, string _childFilterName, string _parameterName, object _parameterValue);
		/// <summary>
		/// The template id selects which custom attribute the value applies to.
		/// </summary>
		void AddCustomAttributeFilter(string _filterName, long _customAttributeTemplateId, object _parameterValue);

		void SetContextForFilter(string _filterName, object _contextValue);
	}
}
