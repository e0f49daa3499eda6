/*
 * Declares the service contract for CustomAttribute values tied to a CustomAttributeHeader.
 * Callers can load attributes for a header, or create fresh ones from a header, a group, a default
 * group or a list of templates. They can also switch a header to a different group, persist
 * attributes against a related object id and owner class, and delete them. DataTable searches run
 * over header ids, case ids or filter parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using System.Data;

namespace CalsaVel.Service
{
	/// <summary>
	/// Contains the service contract for using Business objects
	/// </summary>
	public interface ICustomAttributeManager
	{
		List<CustomAttribute> GetCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader);
		IList GetCustomAttributesByCustomAttributeHeaderId(long _id);
		/// <summary>
		/// Returns the header paired with its attribute list, and takes a SupportCategory and an
		/// owner string as well as the header.
		/// </summary>
		KeyValuePair<CustomAttributeHeader, List<CustomAttribute>> LoadAndAdaptCustomAttributes(CustomAttributeHeader _attributeHeader, SupportCategory _category, string _customAttributeOwner);
		List<CustomAttribute> CreateCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader);
		List<CustomAttribute> CreateCustomAttributesByCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup);
		IList CreateCustomAttributesByDefaultCustomAttributeGroup(string _ownerClass, Mandator _mandator);
		IList CreateCustomAttributesByCustomAttributeTemplate(IList _customAttributeTemplates);
		CustomAttribute CreateCustomAttributeByCustomAttributeTemplate(CustomAttributeTemplate _template);
		DataTable SearchCustomAttributesByCustomAttributeHeaderIDs(IList _customAttributeHeaderIDs);
		DataTable SearchCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden, bool _visibleInPool);
		/// <summary>
		/// Overload without the trailing _visibleInPool flag.
		/// </summary>
		DataTable SearchCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden);
		IList LoadCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _header);
		DataTable SearchSupportCaseConfigurationItemCustomAttributesByCaseIDs(IList _caseIDs);
		List<CustomAttribute> ChangeCustomAttributeGroup(CustomAttributeHeader _header, CustomAttributeGroup _newGroup, List<CustomAttribute> _oldCaList);
		void SetCustomAttributes(CustomAttributeHeader _customAttributeHeader, IList _customAttributes, long _relatedObjectId, string _customAttributeOwnerClass);
		/// <summary>
		/// Marked obsolete with a message pointing to SetCustomAttributes, which also takes the
		/// header and the owner class; callers of this member get a warning.
		/// </summary>
		[Obsolete("Use SetCustomAttributes()")]
		void SaveCustomAttributes(IList _customAttributes, long _relatedObjectId);
		void DeleteCustomAttributesAndHeader(CustomAttributeHeader _customAttributeHeader);
		void DeleteCustomAttributes(IList _customAttributes);
		DataTable SearchCustomAttributeValuesBySearchParams(IList _filterParams);
		CustomAttribute GetConfigurationItemCustomAttributeByTemplateAndID(long _ciID, string _boCustomAttributeTemplateID);
	}
}
