using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Loads, saves and deletes CustomAttributeGroups, which bundle CustomAttributeTemplates for
	/// one owner class and mandator. The links between groups and templates, with their mandatory
	/// flag and display order, are kept by
	/// ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO, not here.
	/// </summary>
	public interface ICustomAttributeGroupDAO
	{
        #region Get Methods

        /// <summary>
        /// Provides a way to load one AttributeGroup by its PK-ID
        /// </summary>
        /// <param name="_customAttributeGroupId"></param>
        /// <returns></returns>
        CustomAttributeGroup LoadCustomAttributeGroupById(long _customAttributeGroupId);
        /// <summary>
        /// Provides a way to load one AttributeGroup By its BO-ID
        /// </summary>
        /// <param name="_boCustomAttributeGroupId"></param>
        /// <returns></returns>
        CustomAttributeGroup LoadCustomAttributeGroupByBoId(string _boCustomAttributeGroupId);
        /// <summary>
        /// Provides a way to load one default AttributeGroup by the owner class
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        CustomAttributeGroup LoadDefaultCustomAttributeGroupByOwnerClass(string _ownerClass, Mandator _mandator);

		/// <summary>
		/// Provides a way to load one default AttributeGroup by the owner class or category.
		/// A category group has thereby a higher priority.
		/// </summary>
		/// <param name="_ownerClass"></param>
		/// <param name="_category"></param>
		/// <param name="_mandator"></param>
		/// <returns></returns>
		CustomAttributeGroup LoadDefaultCustomAttributeGroupByOwnerClassOrCategory(string _ownerClass, SupportCategory _category, Mandator _mandator);

        /// <summary>
        /// Loads a List of the Information stored in the AttributeGroup Table according to a certain OwnerClass
        /// Used for the assignment of AttributeGroups to a Category
        /// </summary>
        /// <param name="_mandator"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributeGroups(Mandator _mandator, string _ownerClass, string _sortColumn, string _sortOrder);
        /// <summary>
        /// Loads a List of AttributeGroups where IsDefault Flag is true
        /// </summary>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        IList LoadDefaultCustomAttributeGroups(Mandator _mandator);
        /// <summary>
        /// Loads a Collection of CustomAttributesGroups according to an OwnerClass. This is used to restrict the number
        /// CustomAttributeGroups which can be used on a certain Page. This means if this Method is used on the Customer page
        /// the User only gets certain CustomAttributeTemplates for Customers. This enables to group and provide different CustomAttribues
        /// for different Pages.
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        IList LoadCustomAttributeGroupsByOwnerClass(string _ownerClass, Mandator _mandator);
        /// <summary>
        /// Loads the CustomAttributeGroup from a CustomAttributeTemplate.
        /// </summary>
        /// <param name="_template"></param>
        /// <returns></returns>
        IList LoadCustomAttributeGroupsByCustomAttributeTemplate(CustomAttributeTemplate _template);
		/// <summary>
		/// Gets the number of assigned CustomAttributeTemplates for a particular CustomAttributeGroup.
		/// </summary>
		/// <param name="_group"></param>
		/// <returns></returns>
    	int GetCustomAttributeTemplateCountForGroup(CustomAttributeGroup _group);

        #endregion

        #region Save and Delete Methods
        /// <summary>
        /// Provides a way to delete one AttributeGroup
        /// </summary>
        /// <param name="_group"></param>
        void DeleteCustomAttributeGroup(CustomAttributeGroup _group);

        /// <summary>
        /// Provides a way to save one AttributeGroup
        /// </summary>
        /// <param name="_customAttributeGroup"></param>
        void SaveCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup);
        #endregion

        #region Advanced Business Logic
        /// <summary>
        /// Deletes all obsolete CustomAttributeGroups which arent longer CustomAttributeHeader assigned.
        /// </summary>
        /// <param name="_customAttributeGroupID"></param>
        /// <param name="_selectTop">Indicates that only _selectTop rows will be deleted, NULL for full selects</param>
        /// <returns>The natural number of deleted rows.</returns>
        int DeleteAllObsoleteCustomAttributesWhichAreCustomAttributeHeadersAssigned(long _customAttributeGroupID, int _selectTop);
        #endregion
	}
}
