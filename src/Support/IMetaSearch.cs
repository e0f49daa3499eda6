/*
 * Describes a search definition: an id, a sort-command limit and its meta filters. The filters can
 * be narrowed by interactivity and user principal or by a caller's predicate, and the definition
 * can be cloned.
 */
namespace CalsaVel.Support
{
	#region Using Directives
	// default namespaces in codegen template
	using System;
	using System.Data.SqlClient;

	// user namespaces
	using CalsaVel.Dal.Impl;
	using CalsaVel.Domain;
    using System.Security.Principal;

	#endregion

    public interface IMetaSearch
	{
		string Id { get; }
		int SortCommandsLimit { get; }
        MetaFilterCollection MetaFilters { get; }
        MetaFilterCollection GetMetaFilters(bool _isInteractive, IPrincipal _principal);
        MetaFilterCollection GetMetaFilters(Predicate<IMetaFilter> _addMetaFilter);
        IMetaSearch Clone();
	}
}
