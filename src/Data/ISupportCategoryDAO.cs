using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for SupportCategory made available.
	/// </summary>
	public interface ISupportCategoryDAO {
		/// <summary>
		/// Loads a SupportCategory by its ID
		/// </summary>
		/// <param name="_id">the db id.</param>
		/// <returns>a SupportCategory object.</returns>
		SupportCategory LoadById(long _id);

		/// <summary>
		/// Loads a SupportCategory by its BO ID
		/// </summary>
		/// <param name="_boId">the bo id.</param>
		/// <returns>a SupportCategory object.</returns>
		SupportCategory LoadByBoId(string _boId);

		/// <summary>
		/// Load the localized description of the specified category
		/// </summary>
		/// <param name="_locale">the locale of the description to load</param>
		/// <param name="_supportCategory"></param>
		/// <returns>the description or null if no description in the specified language available</returns>
		Description LoadSupportCategoryDescription(SupportCategory _supportCategory, Locale _locale);

		/// <summary>
		/// Load all SupportCategory descriptions.
		/// </summary>
		/// <returns>data table with supportcategory descriptions</returns>
		DataTable LoadAllSupportCategoryDescriptions();

		/// <summary>
		/// Load all SupportCategory boids.
		/// </summary>
		/// <returns>datatable support category boids</returns>
		DataTable LoadAllSupportCategoryBoIDs();

		/// <summary>
		/// Loads SupportCategories by a filter
		/// </summary>
		/// <param name="_mode">Mode determine which SupportCategory should be loaded</param>
		/// <param name="_countCases">shall number of cases per SupportCategory be counted?</param>
		/// <param name="_discriminator">filter for incidents or kba´s </param>
		/// <param name="_boUserID">filter by user that is assigned to cases </param>
		/// <param name="_countAssignedCases">shall number of assigned cases per SupportCategory be counted?</param>
		/// <param name="_countClosedCases">shall number of closed cases per SupportCategory be counted?</param>
		/// <param name="_countPrivateCases">shall number of private cases per SupportCategory be counted?</param>
		/// <param name="_countMessageCustomerOnly">shall number of private cases per SupportCategory be counted?</param>
		/// <param name="_countLevel">how many subcategory column shall be created for counting only count that´s not zero? 1=cat, 2=cat+1x sub, 3=cat+2x sub</param>
		/// <param name="_supportTeamsOfSessionUser">The _support teams of session user.</param>
		/// <param name="_mandator">The mandator.</param>
		/// <param name="_assignedSupportTeamId">The _assigned support team id.</param>
		/// <returns></returns>
		DataTable LoadSupportCategoriesByFilter(SupportCategoryDAOFilterMode _mode, bool _countCases, string _discriminator, string _boUserID, bool _countAssignedCases, bool _countClosedCases, bool _countPrivateCases, bool _countMessageCustomerOnly, int _countLevel, IList _supportTeamsOfSessionUser, long _mandator, long _assignedSupportTeamId);

		/// <summary>
		/// Retrieves the data for the Raw Data Export of SupportCategories from the database
		/// </summary>
		/// <param name="_currentSupportCategory">the current category to return the data for</param>
		/// <param name="_currentAndSubCategoryIdList">a list with the current category id and all sub category ids</param>
		/// <param name="_sortColumn">the column that should be used to sort the table</param>
		/// <param name="_sortOrder">the sort direction, allowed values are 'ASC' and 'DESC'</param>
		/// <param name="_prepareForGUI">a boolean flag that is to be true if the data is to be displayed in the gui (with html entities e.g.)</param>
		/// <param name="_mandator">the current mandator object</param>
		/// <returns>the support category data in a format ready for export</returns>
		DataTable GetRawDataExportSupportCategories(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator);

		/// <summary>
		/// Loads the IDs of all SupportCategories assigned to the support teams the specified user is member of
		/// </summary>
		/// <param name="_user">the user to load the support categories for</param>
		/// <returns>list of support category IDs</returns>
		IList LoadSupportCategoryIDsByUser(User _user);

		/// <summary>
		/// Load all SupportCategories according to current support category and user.
		/// </summary>
		/// <param name="_user">the user</param>
		/// <param name="_parentCategory">the current support category or null if subcategories of root should be loaded</param>
		/// <param name="_userHasCaseAdminMode">shall all support categories be used or just those the user is member of as the user has the caseAdmin right?</param>
		/// <param name="_includeParentCategory">include parent category in category list or not</param>
		/// <returns>list of SupportCategory</returns>
		IList LoadChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode, bool _includeParentCategory);

		/// <summary>
		/// Saves the category.
		/// </summary>
		/// <param name="_currentCategory">The _current category.</param>
		void SaveCategory(SupportCategory _currentCategory);

		/// <summary>
		/// Loads the category chlid count.
		/// </summary>
		/// <param name="_category">The _category.</param>
		/// <returns></returns>
		int LoadCategoryChildCount(SupportCategory _category);

		/// <summary>
		/// Deletes the category and the corresponding description entries
		/// </summary>
		/// <param name="_category">the category</param>
		void DeleteCategoryDescriptionMapping(SupportCategory _category);

		/// <summary>
		/// Returns all descriptions of the specified category
		/// </summary>
		/// <param name="_category">the category to load the descriptions of</param>
		/// <returns>an idlist with the descriptions</returns>
		IList LoadSupportCategoryDescriptions(SupportCategory _category);

		/// <summary>
		/// Delete the list of specified descriptions
		/// </summary>
		/// <param name="_descriptions">the descriptions to delete</param>
		void DeleteCategoryDescriptions(IList _descriptions);

		/// <summary>
		/// Deletes the category.
		/// </summary>
		/// <param name="_sourceCategory">The _source category.</param>
		void DeleteCategory(SupportCategory _sourceCategory);

		/// <summary>
		/// Loads the child categories.
		/// </summary>
		/// <param name="_sourceCategory">The _source category.</param>
		/// <returns></returns>
		IList LoadCategoryChilds(SupportCategory _sourceCategory);

		/// <summary>
		/// Loads all logingrpup email addresses
		/// </summary>
		/// <returns>list of strings</returns>
		IList<string> LoadAllCategoryEMailAddresses();

		/// <summary>
		/// Counts the cases of category
		/// </summary>
		/// <returns>count</returns>
		int GetCaseCount(DateTime _startDate, DateTime _endDate, bool _showPrivate, long _currentSupportCategoryId, IList _currentAndSubSupportCategoryIdList, IList _caseStatusList, bool _showAllStatuses, string _caseDiscriminator, Mandator _mandator);

		/// <summary>
		/// Removes all support category relations with the specified configuration item
		/// </summary>
		/// <param name="_currentItem"></param>
		void RemoveSupportCategoryRelationsWithConfigurationItem(ConfigurationItem _currentItem);

		/// <summary>
		/// Loads the default support category.
		/// </summary>
		/// <param name="_mandatorId">The mandator id.</param>
		/// <returns>
		/// default SupportCategory entity (maybe null)
		/// </returns>
		SupportCategory LoadSupportCategoryForServiceCallCreation(long _mandatorId);
	}
}
