/*
 * Event data carrying a context, filter parameters and child meta filters, with a flag saying
 * whether those child filters are mandatory.
 */
using System;

namespace CalsaVel.Support
{
	[Serializable]
	public class ContextSettingEventArgs : System.EventArgs
	{
		public object Context;

		public FilterParameterCollection Parameters;

		public MetaFilterCollection ChildMetaFilters;

		public bool AreChildMetaFiltersMandatory;

	}
}
