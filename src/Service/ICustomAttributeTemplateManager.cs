/*
 * Declares the template side of custom attributes. CustomAttributeTemplate objects can be looked
 * up by id, by owner class with a Mandator, by group, or in display order. Their localized
 * Description can be read and saved along with the template. A family of DataTable searches
 * combines a Locale, keywords, assignment state, owner class or group with a sort column and
 * order. The interface extends IDescriptionManager, so every implementation must meet that
 * contract too.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
	/// <summary>
	/// Contains the service contract for using Business objects
	/// </summary>
	public interface ICustomAttributeTemplateManager : IDescriptionManager
	{
		#region Methods

		CustomAttributeTemplate GetCustomAttributeTemplateByFilter(string _ownerClass, string _boCustomAttributeTemplateId, Mandator _mandator);
		IList GetCustomAttributeTemplatesByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden);
		/// <summary>
		/// Returns a DataTable and, unlike the IList lookup above, also takes a visible-in-pool
		/// flag.
		/// </summary>
		DataTable GetCustomAttributeTemplatesIdsByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden, bool _visibleInPool);
		IList GetCustomAttributeTemplatesByCustomAttributeGroup(CustomAttributeGroup _group);
		/// <summary>
		/// Combines owner class, group, Mandator and the visible-in-pool flag in one lookup
		/// returning an IList.
		/// </summary>
		IList GetCustomAttributeTemplatesInDisplayOrder(string _ownerClass, CustomAttributeGroup _group, Mandator _mandator, bool _visibleInPool);
		Description GetCustomAttributeTemplateDescription(CustomAttributeTemplate _customAttributeTemplate, Locale _locale);

		DataTable SearchCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass,
				bool _includeHidden, Mandator _mandator, string _sortColumn, string _sortOrder);
		/// <summary>
		/// Matches the overload above except for the trailing _visibleInPool flag.
		/// </summary>
		DataTable SearchCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass,
				bool _includeHidden, Mandator _mandator, string _sortColumn, string _sortOrder, bool _visibleInPool);
		/// <summary>
		/// Saves a template together with its Description and a list of
		/// CustomAttributeTemplateRelationParameter entries; the single-argument overload further
		/// down takes the template alone.
		/// </summary>
		void SaveCustomAttributeTemplate(
			CustomAttributeTemplate _customAttributeTemplate,
			Description _description,
			List<CustomAttributeTemplateRelationParameter> _customAttributeTemplateRelations);
		CustomAttributeTemplate GetCustomAttributeTemplateById(long _tbCustomAttributeTemplateID);
		void DeleteCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate);
		/// <summary>
		/// Returns a bool for the BoId of the given template.
		/// </summary>
		bool IsBoIdValid(CustomAttributeTemplate _currentAttribute);
		/// <summary>
		/// Each of these search families has a longer overload that ends in a
		/// _mergeGroupsToOneColumn bool.
		/// </summary>
		DataTable SearchAllCustomAttributeTemplatesWithDescription(Locale _locale, string[] _keywords,
																   bool _isAlreadyAssigned, string _sortColumn,
																   string _sortOrder);
		DataTable SearchAllCustomAttributeTemplatesWithDescription(Locale _locale, string[] _keywords,
																   bool _isAlreadyAssigned, string _sortColumn,
																   string _sortOrder, bool _mergeGroupsToOneColumn);
		DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificOwnerClass(Locale _locale, string[] _keywords,
																  bool _isAlreadyAssigned, string _ownerClass, string _sortColumn,
																  string _sortOrder);
		DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificOwnerClass(Locale _locale, string[] _keywords,
																  bool _isAlreadyAssigned, string _ownerClass, string _sortColumn, string _sortOrder, bool _mergeGroupsToOneColumn);
		DataTable SearchCustomAttributeTemplatesWithDescriptionForSpecificGroup(Locale _locale, CustomAttributeGroup _customAttributeGroup,
																  string _sortColumn, string _sortOrder);
		void SaveCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate);
		/// <summary>
		/// Takes a Dictionary mapping long keys to int values and returns one of the same shape.
		/// </summary>
		Dictionary<long, int> SortCustomAttributeTemplatesByDisplayOrder(Dictionary<long, int> _dictionary);
		
		
		/// <summary>
		/// The group id is passed here as a string, while other members take a CustomAttributeGroup
		/// object.
		/// </summary>
		DataTable SearchCustomAttributeTemplatesWithDescriptionForAdministrateCustomAttributeTemplateAssignment(Locale _locale,
																  string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, 
																  string _ownerClass, string _sortColumn, string _sortOrder);
		DataTable SearchCustomAttributeTemplatesWithDescriptionForAdministrateCustomAttributeTemplateAssignment(Locale _locale,
																  string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, 
																  string _ownerClass, string _sortColumn, string _sortOrder, bool _mergeGroupsToOneColumn);
		#endregion
	}
}
