/*
 * Declares how custom attribute history is read and written. Entries can be read for one related
 * object and owner class, optionally narrowed to a template id, or looked up by owner class,
 * template and change date. A separate call records an entry when a CustomAttribute changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using System;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICustomAttributeHistoryManager.
	/// </summary>
	public interface ICustomAttributeHistoryManager
	{
		DataTable GetCustomAttributeHistoryEntriesForRelatedObject(long _relatedObjectId, string _ownerClass);
		IList GetCustomAttributeHistoryEntriesForRelatedObjectTemplateId(long _relatedObjectId, string _ownerClass, long _customAttributeTemplateId);
		IList GetCustomAttributeHistoryEntriesByOwnerClassTemplateId(string _ownerClass, long _customAttributeTemplateId, DateTime _changeDate);
		void CreateHistoryEntryOnCustomAttributeChanged(CustomAttribute _customAttribute, long _relatedObjectId);
	}
}
