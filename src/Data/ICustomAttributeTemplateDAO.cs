using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides ways to handle the CustomAttributeTemplates.
	/// Have in Mind that CustomAttributeTemplates are the thing which describe the CustomAttributes and not the CustomAttributes.
	/// They build the DataType definition of the Attributes and cannot be used as Data storage.
	/// </summary>
    public interface ICustomAttributeTemplateDAO
    {
        /// <summary>
        /// Loads CustomAttributeTemplate By CalsaVelMandator, ownerClass and BackOfficeTemplateId.
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_boCustomAttributeTemplateId"></param>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        CustomAttributeTemplate LoadCustomAttributeTemplateByFilter(string _ownerClass, string _boCustomAttributeTemplateId, Mandator _mandator);

        /// <summary>
        /// Provides a Load-Method for CustomAttributeTemplate By its PK-ID
        /// </summary>
        /// <param name="_tbCustomAttributeTemplateId"></param>
        /// <returns></returns>
        CustomAttributeTemplate LoadCustomAttributeTemplateById(long _tbCustomAttributeTemplateId);
        /// <summary>
        /// Loads a Collection of CustomAttributesTemplates according to the search criteria given
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator"></param>
        /// <param name="_includeHidden"></param>
        /// <returns></returns>
        IList LoadCustomAttributeTemplatesByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden);
        /// <summary>
        /// Loads a Collection of CustomAttributesTemplates according to the CustomAttributeGroup
        /// </summary>
        /// <param name="_group"></param>
        /// <returns></returns>
        IList LoadCustomAttributeTemplatesByCustomAttributeGroup(CustomAttributeGroup _group);

        /// <summary>
        /// Loads a Collection of CustomAttributesTemplates according to the display order position and CustomAttributeGroup
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_group"></param>
        /// <param name="_mandator"></param>
        /// <param name="_onlyVisibleInPool"></param>
        /// <returns></returns>
        IList LoadCustomAttributeTemplatesInDisplayOrder(string _ownerClass, CustomAttributeGroup _group, Mandator _mandator, bool _onlyVisibleInPool);
        /// <summary>
        /// Loads the CustomAttributTemplate Ids as a DataTable.
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator"></param>
        /// <param name="_includeHidden"></param>
        /// <param name="_onlyVisibleInPool"></param>
        DataTable LoadCustomAttributeTemplatesIdsByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden, bool _onlyVisibleInPool);
        /// <summary>
        /// Loads customAttributeTemplates in a DataTabe
        /// </summary>
        /// <param name="_locale"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_includeHidden"></param>
        /// <param name="_onlyVisibleInPool"></param>
        /// <param name="_mandator"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <param name="_fallbackLocale"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass, CustomAttributeGroup _customAttributeGroup, bool _includeHidden, bool _onlyVisibleInPool, Mandator _mandator, string _sortColumn, string _sortOrder, Locale _fallbackLocale);

        /// <summary>
        /// This method searches the CustomAttributeTemplate descriptions. It returns additionally the CustomAttributeGroups the CustomAttributeTemplates are already assigned.
        /// </summary>
        /// <param name="_locale"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_customAttributeGroup"></param>
        /// <param name="_leftOuterJoinGroup"></param>
        /// <param name="_mandator"></param>
        /// <param name="_keywords"></param>
        /// <param name="_isAlreadyAssigned"></param>
        /// <param name="_customAttributeGroupId"></param>
        /// <param name="_searchAlsoInGroup"></param>
        /// <param name="_groupResultAndAddGroupNamesAsColumn"></param>
        /// <param name="_includeHidden"></param>
        /// <param name="_onlyVisibleInPool"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <param name="_fallbackLocale"></param>
        /// <returns></returns>
        DataTable SearchCustomAttributeTemplatesWithDescriptionsByFilter(Locale _locale, string _ownerClass, CustomAttributeGroup _customAttributeGroup, bool _leftOuterJoinGroup, Mandator _mandator, string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, bool _searchAlsoInGroup, bool _groupResultAndAddGroupNamesAsColumn, bool _includeHidden, bool _onlyVisibleInPool, string _sortColumn, string _sortOrder, Locale _fallbackLocale);

        /// <summary>
        /// Loads a Collection of all CustomAttributeTemplateDescriptions in the Database
        /// </summary>
        /// <returns></returns>
        DataTable LoadAllCustomAttributeTemplateDescriptions();

        /// <summary>
        /// Loads all CustomAttributeTemplates
        /// </summary>
        /// <returns></returns>
        IList LoadAllCustomAttributeTemplates();
        /// <summary>
        /// Loads a Visible Description of a CustomAttributeTemplate according to its locale
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        /// <param name="_locale"></param>
        /// <returns></returns>
        Description LoadCustomAttributeTemplateDescription(CustomAttributeTemplate _customAttributeTemplate, Locale _locale);
        /// <summary>
        /// Loads a Collection of Descriptions for a CustomAttributeTemplate
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        /// <returns></returns>
        IList LoadCustomAttributeTemplateDescriptions(CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Saves a given CustomAttributeTemplate to the Database
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        void SaveCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Saves a Description
        /// </summary>
        /// <param name="_description"></param>
        void SaveCustomAttributeTemplateDescription(Description _description);
        /// <summary>
        /// Saves a Link between a CustomAttributeTemplate and a Description
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        /// <param name="_description"></param>
        void SaveCustomAttributeTemplateDescriptionMapping(CustomAttributeTemplate _customAttributeTemplate, Description _description);

        /// <summary>
        /// Deletes the given template. Its description mappings and descriptions have their own
        /// delete methods below, and its group relations are deleted through
        /// ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO.DeleteCustomAttributeTemplateRelations.
        /// </summary>
        void DeleteCustomAtttributeTemplate(CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Deletes all descriptions connected to the given CustomAttributeTemplate
        /// </summary>
        /// <param name="_customAttributeTemplate"></param>
        void DeleteCustomAtttributeTemplateDescriptionMappings (CustomAttributeTemplate _customAttributeTemplate);

        /// <summary>
        /// Deletes a List of Descriptions.
        /// </summary>
        /// <param name="_descriptions"></param>
        void DeleteCustomAtttributeTemplateDescriptions(IList _descriptions);	
	}
}
