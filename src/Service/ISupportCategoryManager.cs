using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Support categories with their access rights, hierarchy, copying and counts.
    /// </summary>
    public interface ISupportCategoryManager : IDescriptionManager        
    {
        SupportCategory GetSupportCategoryById(long _id);
        SupportCategory GetSupportCategoryByBoId(string _boId);

        Description GetSupportCategoryDescription(SupportCategory _supportCategory, Locale _locale);

        // IS USER ALLOWED TO ACCESS SUPPORT CATEGORY
        bool IsUserAllowedToAccessSupportCategory(SupportCategory _supportCategory, User _user);
        /// <summary>
        /// Same check as the overload above, by category ID instead of loaded object.
        /// </summary>
        bool IsUserAllowedToAccessSupportCategory(long _supportCategoryID, User _user);

        //GET SUPPORT CATEGORY IDs BY USER
        IList GetSupportCategoryIDsByUser(User _user);

        // GET CHILD CATEGORIES BY USER
        IList GetChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode);
      
        // GET CHILD SUPPORT CATEGORIES BY USER
        IList GetChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode, bool _includeParentCategory);

        // GET CHILD SUPPORT CATEGORIES BY USER AS COMMA SEPARATED STRING
        string GetChildSupportCategoryIDsByUser(User _user, string _supportCategoryID, SupportCategoryDAOFilterMode _filterMode);

        /// <summary>
        /// Collects the email addresses configured on categories.
        /// </summary>
        IList<string> LoadAllCategoryEMailAddresses();

        void DeleteSupportCategoryRelationsWithConfigurationItem(ConfigurationItem _currentItem);

        // GET CATEGORY CHILDS
        IList GetCategoryChilds(SupportCategory _category);

        // SAVE CATEGORY
        void SaveCategory(SupportCategory _currentCategory, IList _supportTeamIDs, IList _customAttributeGroups);

        /// <summary>
        /// Saves the given category and all its subcategories.
        /// </summary>
        void SaveCategoryAndAllSubcategories(SupportCategory _currentCategory, IList _supportTeamIDs,
                                             IList _customAttributeGroups);

        // COPY CATEGORY
        SupportCategory CopyCategory(SupportCategory _currentCategory, IList _supportTeams, string _copySuffix);

        /// <summary>
        /// Makes a copy of the given category and all its subcategories.
        /// </summary>
        SupportCategory CopyCategoryAndAllSubcategories(SupportCategory _currentCategory, IList _supportTeams,
                                                        string _copySuffix);

        // DELETE CATEGORY AND MOVE DATA
        void DeleteCategoryAndMoveData(SupportCategory _sourceCategory, SupportCategory _targetCategory);

		// DELETE CATEGORY
		void DeleteCategory(SupportCategory _sourceCategory);

        // IS CATEGORY EMPTY
        bool IsCategoryEmpty(SupportCategory _category);

        /// <summary>
        /// Counts direct children of the category.
        /// </summary>
        int GetCategoryChildCount(SupportCategory _category);

        /// <summary>
        /// Counts cases in the date range for the category and its subcategories; the status list
        /// is ignored when all statuses are shown.
        /// </summary>
        int GetCaseCount(System.DateTime _startDate, System.DateTime _endDate, bool _showPrivate, long _currentSupportCategoryId,
                                IList _currentAndSubSupportCategoryIdList, IList _caseStatusList, bool _showAllStatuses, string _caseDiscriminator,
                                Mandator _mandator);
        

        // GetRawDataExportSupportCategories
        DataTable GetRawDataExportSupportCategories(SupportCategory _supportCategory, IList _currentAndSubCategoryList, string _sortColumn, string _sortDirection,
            bool _prepareForGUI, Mandator _mandator);

        /// <summary>
        /// Returns the category used when service calls are created for a mandator; the second
        /// overload takes the mandator ID.
        /// </summary>
        SupportCategory GetSupportCategoryForServiceCallCreation(Mandator _mandator);
		SupportCategory GetSupportCategoryForServiceCallCreation(long _mandatorId);
    }
}
