using System;
using System.Security.Principal;

namespace CalsaVel.Support
{
	/// <summary>
	/// This interface represents an abstract meta filter. Its an abstraction for the most generic filter.
	/// </summary>
	public interface IMetaFilter
	{
		/// <summary>
		/// Raised when a context is being set on this meta filter.
		/// </summary>
		event EventHandler<ContextSettingEventArgs> ContextSetting;

		string Name { get; }
		bool IsInteractive { get; }
		bool IsDefault { get; }
		bool IsSingle { get; } 
		bool ShowFilterNameInSimpleSearch { get; }
		bool AreChildMetaFiltersMandatory { get; }
		/// <summary>
		/// Name of the right that the principal passed to IMetaSearch.GetMetaFilters is checked
		/// against.
		/// </summary>
		string Right { get; }

		FilterParameterCollection CreateBlankParameters();
		MetaFilterCollection ChildMetaFilters { get; }

		/// <summary>
		/// Context value that filter parameters can be filled from.
		/// </summary>
		object Context { get; set; } // allows to set the context of a meta filter in XML for filling the filter parameters of a search (e.g. to select the current user)
	}
}
