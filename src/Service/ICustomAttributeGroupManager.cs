/*
 * Declares the service contract for CustomAttributeGroup objects. Groups can be fetched by numeric
 * id, by string business id, or as the default for an owner class paired with a Mandator or with a
 * SupportCategory. The contract also covers listing, searching, saving and deleting groups, and
 * removing obsolete custom attributes for a group from all business objects.
 */
using System.Collections;
using CalsaVel.Domain;
using System.Data;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICustomAttributeGroupManager.
	/// </summary>
	public interface ICustomAttributeGroupManager
	{
		CustomAttributeGroup getCustomAttributeGroupById(long _customAttributeGroupId);
		CustomAttributeGroup GetCustomAttributeGroupByBoId(string _boCustomAttributeGroupId);
		CustomAttributeGroup GetDefaultCustomAttributeGroupByOwnerClass(string _ownerClass, Mandator _mandator);
		CustomAttributeGroup GetDefaultCustomAttributeGroupByOwnerClassOrCategory(string _ownerClass, SupportCategory _category);
		/// <summary>
		/// Returns a DataTable rather than domain objects, and takes the sort column and sort order
		/// as plain strings.
		/// </summary>
		DataTable SearchCustomAttributeGroups(string _sortColumn, string _sortOrder);
		IList GetDefaultCustomAttributeGroups();
		IList GetCustomAttributeGroupsByOwnerClass(string _ownerClass);
		void DeleteCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup);
		void SaveCustomAttributeGroup(CustomAttributeGroup _customAttributegroup);
		IList GetCustomAttributeGroupsByCustomAttributeTemplate(CustomAttributeTemplate _template);
		void RemoveObsoleteCustomAttributesFromAllBusinessObjects(CustomAttributeGroup _customAttributeGroup);
		bool HasDefaultGroupCustomAttributeTemplates(string _ownerClass);
	}
}
