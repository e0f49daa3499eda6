/*
 * Manages the support category tree. Lookups and reports go to the category DAO, while saving,
 * copying and deleting walk the parent/child hierarchy recursively. Saving checks that the chosen
 * parent is neither the category itself nor one of its descendants. It then stores the category
 * and recomputes hierarchy levels for the whole subtree before updating team and custom attribute
 * group assignments. Copying clones a category, gives the top copy an optional name suffix and
 * saves each descendant under its copied parent. Deletion removes descendants before parents, and
 * it strips team, attribute group and description references before each category row. The class
 * also builds a locale-keyed description table and comma-separated descendant id lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// The SupportCategoryManager contains the business logic of SupportCategories.
    /// </summary>
    public class SupportCategoryManager : ISupportCategoryManager, IDescriptionManager
    {
        #region Variables
        private ICaseDAO caseDAO;
        /// <summary>
        /// Optional listener. When it is set, it is told to refresh after every category save in
        /// SaveCategoryAndUpateHierarchyLevel.
        /// </summary>
        private IDomainObjectChangedAware domainObjectChangedAware;
        /// <summary>
        /// Used together with caseDAO to count a category's content in IsCategoryEmpty and to
        /// reassign it in DeleteCategoryAndMoveData.
        /// </summary>
        private IKnowledgeBaseArticleDAO knowledgeBaseArticleDAO;
        private ISupportCategoryDAO supportCategoryDAO;
        private ISupportCategorySupportTeamManager supportCategorySupportTeamManager;
        private ISupportCategoryAndCustomAttributeGroupManager supportCategoryAndCustomAttributeGroupManager;
        #endregion Variables

        #region Properties
        public ICaseDAO CaseDAO
        {
            set { caseDAO = value; }
        }

        public IDomainObjectChangedAware DomainObjectChangedAware
        {
            set { domainObjectChangedAware = value; }
        }

        public IKnowledgeBaseArticleDAO KnowledgeBaseArticleDAO
        {
            set { knowledgeBaseArticleDAO = value; }
        }

        public ISupportCategoryDAO SupportCategoryDAO
        {
            set { supportCategoryDAO = value; }
        }

        public ISupportCategorySupportTeamManager SupportCategorySupportTeamManager
        {
            set { supportCategorySupportTeamManager = value; }
        }
        public ISupportCategoryAndCustomAttributeGroupManager SupportCategoryAndCustomAttributeGroupManager
        {
            set { supportCategoryAndCustomAttributeGroupManager = value; }
        }
        #endregion Properties

        #region Save/Delete/Load
        public SupportCategory GetSupportCategoryById(long _id)
        {
            return supportCategoryDAO.LoadById(_id);
        }

        public SupportCategory GetSupportCategoryByBoId(string _boId)
        {
            return supportCategoryDAO.LoadByBoId(_boId);
        }

        public bool IsUserAllowedToAccessSupportCategory(SupportCategory _supportCategory, User _user)
        {
            return (IsUserAllowedToAccessSupportCategory(_supportCategory.Id, _user));
        }

        public bool IsUserAllowedToAccessSupportCategory(long _supportCategoryID, User _user)
        {
            bool isAllowed = false;
            // A linear scan of the ids the user may access that stops at the first match; an empty
            // list yields false. Each entry goes through Convert.ToInt64, so boxed values of any
            // numeric type are compared as long.
            IList supportCategoryIDs = supportCategoryDAO.LoadSupportCategoryIDsByUser(_user);
            for (int i = 0; i < supportCategoryIDs.Count && !isAllowed; i++)
            {
                long supportCategoryId = Convert.ToInt64(supportCategoryIDs[i]);
                if (_supportCategoryID == supportCategoryId)
                {
                    isAllowed = true;
                }
            }
            return isAllowed;
        }

        public Hashtable GetAllDescriptions()
        {
            Hashtable descriptions = new Hashtable();
            DataTable dt = supportCategoryDAO.LoadAllSupportCategoryDescriptions();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Keys combine the locale's business id and the category's row id, so locale "en"
                // and category 12 give "en-12". Hashtable.Add throws ArgumentException if the DAO
                // returns the same pair twice.
                string key = dt.Rows[i]["boLocaleId"] + "-" + dt.Rows[i]["tbSupportCategory_ID"];
                descriptions.Add(key, dt.Rows[i]["description"]);
            }

            DataTable defaultValues = supportCategoryDAO.LoadAllSupportCategoryBoIDs();
            for (int i = 0; i < defaultValues.Rows.Count; i++)
            {
                // A second set of keys, "DEFAULT-" plus the row id, maps each category to its
                // boSupportCategoryId. This gives every category an entry even when it has no
                // description row.
                string key = "DEFAULT-" + defaultValues.Rows[i]["tbSupportCategory_ID"];
                descriptions.Add(key, defaultValues.Rows[i]["boSupportCategoryId"]);
            }

            return descriptions;
        }

        public Description GetSupportCategoryDescription(SupportCategory _supportCategory, Locale _locale)
        {
            return supportCategoryDAO.LoadSupportCategoryDescription(_supportCategory, _locale);
        }

        /// <summary>
        /// Gets all support categoryIDs which a admin user is allowed to access.
        /// </summary>
        /// <param name="_user"></param>
        /// <returns></returns>
        public IList GetSupportCategoryIDsByUser(User _user)
        {
            return supportCategoryDAO.LoadSupportCategoryIDsByUser(_user);
        }

        /// <summary>
        /// Gets all direct child categories of the given parent category which a admin user is allowed to access including the parentcategory itself.
        /// </summary>
        /// <param name="_user"></param>
        /// <param name="_parentCategory"></param>
        /// <param name="_userHasCaseAdminMode"></param>
        /// <returns></returns>
        public IList GetChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode)
        {
            return GetChildCategoriesByUser(_user, _parentCategory, _userHasCaseAdminMode, true);
        }

        /// <summary>
        /// Gets all direct child categories of the given parent category which a admin user is allowed to access.
        /// optional the parent category itself can be added.
        /// </summary>
        /// <param name="_user"></param>
        /// <param name="_parentCategory"></param>
        /// <param name="_userHasCaseAdminMode"></param>
        /// <param name="_includeParentCategory"></param>
        /// <returns></returns>
        public IList GetChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode, bool _includeParentCategory)
        {
            return supportCategoryDAO.LoadChildCategoriesByUser(_user, _parentCategory, _userHasCaseAdminMode, _includeParentCategory);
        }

        /// <summary>
        /// Gets all support categoryIDs of child categories (and categories that are no more child categories, but belongs to the current role) which a security role is allowed to access.
        /// The whole hierarchy is searched (not only the direct childs)
        /// </summary>
        /// <param name="_user"></param>
        /// <param name="_supportCategoryID"></param>
        /// <param name="_filterMode"></param>
        /// <returns></returns>
        public string GetChildSupportCategoryIDsByUser(User _user, string _supportCategoryID, SupportCategoryDAOFilterMode _filterMode)
        {

            // The starting id comes first in the result, followed by its descendants in
            // depth-first order.
            List<string> idList = new List<string>();
            idList.Add(_supportCategoryID);

            // Loads every category visible to the user under the filter mode and the user's
            // mandator in one query. The hierarchy is then walked in memory rather than with a
            // query per level.
            DataTable dtAvailableCategories = this.supportCategoryDAO.LoadSupportCategoriesByFilter(_filterMode, false, "I", _user.boUserId, false, false, false, false, 0, new ArrayList(), _user.currentRole.mandator.Id, 0);

            // For example, start "3" with rows (id 5, parent 3), (id 7, parent 5) and (id 8,
            // parent 3) gives "3,5,7,8". A start id that is not numeric makes Convert.ToInt64
            // throw FormatException.
            RecursiveAddChildCategoriesToList(idList, Convert.ToInt64(_supportCategoryID), dtAvailableCategories);

            string[] array = idList.ToArray();
            return string.Join(",", array);
        }

        /// <summary>
        /// Depth-first: each match is added, and its own children are collected before the scan
        /// continues, with the full table rescanned at every level. A null parent maps to 0, so a
        /// start id of 0 gathers the top-level categories and everything beneath them.
        /// </summary>
        protected void RecursiveAddChildCategoriesToList(List<string> _categoryIDList, long _tbParentCategoryID, DataTable _categoryTable)
        {
            for (int i = 0; i < _categoryTable.Rows.Count; i++)
            {
                long parentID = _categoryTable.Rows[i]["tbParentCategory_ID"] != DBNull.Value ? Convert.ToInt64(_categoryTable.Rows[i]["tbParentCategory_ID"]) : 0;
                if (_tbParentCategoryID == parentID)
                {
                    long id = Convert.ToInt64(_categoryTable.Rows[i]["tbSupportCategory_ID"]);
                    _categoryIDList.Add(id.ToString());
                    RecursiveAddChildCategoriesToList(_categoryIDList, id, _categoryTable);

                }
            }
        }

        /// <summary>
        /// Gets the direct childs of the given parentcategory
        /// </summary>
        /// <param name="_category"></param>
        /// <returns></returns>
        public IList GetCategoryChilds(SupportCategory _category)
        {
            return supportCategoryDAO.LoadCategoryChilds(_category);
        }

        /// <summary>
        /// Returns all SupportcategoryEmailaddresses
        /// </summary>
        /// <returns></returns>
        public IList<string> LoadAllCategoryEMailAddresses()
        {
            return supportCategoryDAO.LoadAllCategoryEMailAddresses();
        }

        /// <summary>
        /// Runs as one transaction when Spring's transaction interception applies, so the category
        /// save and its assignment updates commit or roll back together.
        /// </summary>
        [Transaction()]
        public virtual void SaveCategory(SupportCategory _currentCategory, IList _supportTeamIDs, IList _customAttributeGroups)
        {
            SupportCategory parentCategory = null;
            if (_currentCategory.parentCategory != null)
            {
                // The parent is reloaded from the DAO so that the validation walks the stored
                // ancestor chain, not the chain carried on the incoming object.
                parentCategory = supportCategoryDAO.LoadById(_currentCategory.parentCategory.Id);
            }

            // Throws ParentCategoryInvalidException before anything is written if the category
            // would become its own ancestor.
            ValidateParentCategories(_currentCategory, parentCategory);

            SaveCategoryAndUpateHierarchyLevel(_currentCategory);

            // A null list skips the update entirely. DeleteCategoryWithReferences passes empty
            // lists instead, to remove assignments.
            if (_customAttributeGroups != null)
            {
                supportCategoryAndCustomAttributeGroupManager.SaveOrUpdateRelatedCustomAttributeGroups(_currentCategory, _customAttributeGroups);
            }

            if (_supportTeamIDs != null)
            {
                supportCategorySupportTeamManager.UpdateAssignedSupportTeamsOfCategory(_currentCategory, _supportTeamIDs);
            }
        }

        /// <summary>
        /// Copies the listed settings from the category to each direct child and then recurses, so
        /// every descendant ends up with these settings and with the same team ids and custom
        /// attribute groups. Every category in the subtree goes through SaveCategory, including its
        /// parent check and its hierarchy update.
        /// </summary>
        [Transaction()]
        public virtual void SaveCategoryAndAllSubcategories(SupportCategory _currentCategory, IList _supportTeamIDs, IList _customAttributeGroups)
        {
            SaveCategory(_currentCategory, _supportTeamIDs, _customAttributeGroups);
            IList subcategories = supportCategoryDAO.LoadCategoryChilds(_currentCategory);
            foreach (SupportCategory subcategory in subcategories)
            {
                subcategory.createCases = _currentCategory.createCases;
                subcategory.emailSenderAddress = _currentCategory.emailSenderAddress;
                subcategory.enableEscalation = _currentCategory.enableEscalation;
                subcategory.sendEmailNotification = _currentCategory.sendEmailNotification;
                subcategory.sendCustomerEmailNotifications = _currentCategory.sendCustomerEmailNotifications;
                subcategory.sendSurveyEmailNotifications = _currentCategory.sendSurveyEmailNotifications;
                subcategory.TimeTrackingEnabled = _currentCategory.TimeTrackingEnabled;
                subcategory.TimeTrackingMandatory = _currentCategory.TimeTrackingMandatory;
                subcategory.escalationLevel1RecipientList = _currentCategory.escalationLevel1RecipientList;
                subcategory.escalationLevel2RecipientList = _currentCategory.escalationLevel2RecipientList;
                subcategory.priorityGroup = _currentCategory.priorityGroup;
                subcategory.ErrClassification = _currentCategory.ErrClassification;
                subcategory.SolClassification = _currentCategory.SolClassification;
                subcategory.workingHourGroup = _currentCategory.workingHourGroup;
                subcategory.configurationItem = _currentCategory.configurationItem;
                subcategory.ServiceClassification = _currentCategory.ServiceClassification;
                SaveCategoryAndAllSubcategories(subcategory, _supportTeamIDs, _customAttributeGroups);
            }
        }

        public SupportCategory CopyCategory(SupportCategory _currentCategory, IList _supportTeams, string _copySuffix)
        {
            return CopyCategory(_currentCategory, _supportTeams, _copySuffix, null);
        }

        private SupportCategory CopyCategory(SupportCategory _currentCategory, IList _supportTeams, string _copySuffix, SupportCategory _parentToSet)
        {
            // The result of TransientClone is cast. If it is not a SupportCategory, nothing is
            // saved and null is returned.
            SupportCategory clone = _currentCategory.TransientClone() as SupportCategory;
            if (clone != null)
            {
                if (!string.IsNullOrEmpty(_copySuffix))
                {
                    // The suffix is joined with a space, so "Network" and "Copy" give "Network
                    // Copy". A null or empty suffix leaves the name as cloned, which is how
                    // descendants are copied.
                    clone.boSupportCategoryId = clone.boSupportCategoryId + " " + _copySuffix;
                }
                // The copy never carries the mobile-client service call flag, whatever value the
                // source had.
                clone.categoryForServiceCallIncidentsFromMobileClient = false;
                if (_parentToSet != null)
                {
                    // Only descendant copies get a new parent here; the top-level copy keeps
                    // whatever parent the clone carries.
                    clone.parentCategory = _parentToSet;
                }
                // With no team list given, the copy receives the source category's current team
                // assignments. Descendants always take this path because they pass null.
                if (_supportTeams == null)
                {
                    _supportTeams = supportCategorySupportTeamManager.GetAssignedSupportTeamsByCategory(_currentCategory);
                }
                // Custom attribute groups likewise come from the source category when the clone
                // has none.
                if (clone.customAttributeGroups == null)
                {
                    clone.customAttributeGroups = supportCategoryAndCustomAttributeGroupManager.GetRelatedCustomAttributeGroups(_currentCategory);
                }
                SaveCategory(clone, _supportTeams, clone.customAttributeGroups);
            }
            return clone;
        }

        public SupportCategory CopyCategoryAndAllSubcategories(SupportCategory _currentCategory, IList _supportTeams, string _copySuffix)
        {
            // The top category is copied first so that its saved copy can serve as the parent of
            // the copied children.
            SupportCategory copiedCategory = CopyCategory(_currentCategory, _supportTeams, _copySuffix);
            IList childs = GetCategoryChilds(_currentCategory);
            RecursiveCopyChildCategories(childs, copiedCategory);
            return copiedCategory;
        }

        /// <summary>
        /// Each child is copied under the already saved copy of its parent before its own children
        /// are processed, which keeps the shape of the source tree.
        /// </summary>
        private void RecursiveCopyChildCategories(IList _childCategories, SupportCategory _parentCategory)
        {
            foreach (SupportCategory categoryToCopy in _childCategories)
            {
                SupportCategory copiedCategory = CopyCategory(categoryToCopy, null, string.Empty, _parentCategory);
                IList childs = GetCategoryChilds(categoryToCopy);
                RecursiveCopyChildCategories(childs, copiedCategory);
            }
        }

        /// <summary>
        /// Sets the level from the parent, with roots at 1; a parent at level 2 gives 3. The
        /// category is saved before its children are loaded, and each child then repeats the step
        /// from its own parent reference.
        /// </summary>
        public void SaveCategoryAndUpateHierarchyLevel(SupportCategory _currentCategory)
        {
            if (_currentCategory.parentCategory != null)
            {
                _currentCategory.hierarchyLevel = _currentCategory.parentCategory.hierarchyLevel + 1;
            }
            else
            {
                _currentCategory.hierarchyLevel = 1;
            }

            supportCategoryDAO.SaveCategory(_currentCategory);
            if (domainObjectChangedAware != null)
            {
                // Called after every single save, so it fires once for each category in the
                // subtree.
                domainObjectChangedAware.OnRefreshRequired();
            }

            // fetching the childs and call the method recursivly
            IList childs = supportCategoryDAO.LoadCategoryChilds(_currentCategory);
            for (int i = 0; i < childs.Count; i++)
            {
                SupportCategory currentChildCategory = childs[i] as SupportCategory;
                SaveCategoryAndUpateHierarchyLevel(currentChildCategory);
            }
        }

        private void ValidateParentCategories(SupportCategory _childCategory, SupportCategory _parentCategory)
        {
            if (_parentCategory != null)
            {
                // Walks upward through the stored parent chain. If the child appears anywhere in
                // that chain, the save would create a cycle.
                if (_parentCategory.Equals(_childCategory))
                {
                    throw new ParentCategoryInvalidException("Parent Category and Childcategory are equal, parentcategoryID: " + _parentCategory.Id);
                }
                else
                {
                    ValidateParentCategories(_childCategory, _parentCategory.parentCategory);
                }
            }
        }

        public int GetCategoryChildCount(SupportCategory _category)
        {
            return supportCategoryDAO.LoadCategoryChildCount(_category);
        }

        /// <summary>
        /// True only when the category has no child categories, no cases and no knowledge base
        /// articles. All three counts are always taken.
        /// </summary>
        public bool IsCategoryEmpty(SupportCategory _category)
        {
            int childCount = this.GetCategoryChildCount(_category);
            int caseCount = this.caseDAO.LoadCategoryCasesCount(_category);
            int kbaCount = this.knowledgeBaseArticleDAO.LoadCategoryKbaCount(_category);

            return childCount == 0 && caseCount == 0 && kbaCount == 0;
        }

        [Transaction()]
        public void DeleteCategoryAndMoveData(SupportCategory _sourceCategory, SupportCategory _targetCategory)
        {
            // Cases and knowledge base articles are reassigned to the target before the source is
            // deleted. Only the source category itself is removed, without visiting its children.
            caseDAO.UpdateCaseCategory(_sourceCategory, _targetCategory);
            knowledgeBaseArticleDAO.UpdateKnowledgeBaseArticleCategory(_sourceCategory, _targetCategory);
            DeleteCategoryWithReferences(_sourceCategory);
        }

        [Transaction()]
        public void DeleteCategory(SupportCategory _sourceCategory)
        {
            // Deletes the whole subtree, descendants first.
            DeleteChildCategoriesRecursive(_sourceCategory);
        }

        private void DeleteChildCategoriesRecursive(SupportCategory _sourceCategory)
        {
            // Post-order: every child subtree is removed before its parent, so a category is
            // deleted only after all its descendants are gone.
            IList childs = supportCategoryDAO.LoadCategoryChilds(_sourceCategory);
            for (int i = 0; i < childs.Count; i++)
            {
                SupportCategory currentChildCategory = childs[i] as SupportCategory;
                DeleteChildCategoriesRecursive(currentChildCategory);
            }
            DeleteCategoryWithReferences(_sourceCategory);
        }

        private void DeleteCategoryWithReferences(SupportCategory _sourceCategory)
        {
            // remove internal supportteam assignments
            supportCategorySupportTeamManager.UpdateAssignedSupportTeamsOfCategory(_sourceCategory, new ArrayList());

            // Together with the team call above, passing empty lists clears the category's team
            // and custom attribute group assignments before the row is deleted.
            supportCategoryAndCustomAttributeGroupManager.SaveOrUpdateRelatedCustomAttributeGroups(_sourceCategory, new ArrayList());

            // delete descriptions
            IList resultList = supportCategoryDAO.LoadSupportCategoryDescriptions(_sourceCategory);
            // Descriptions are removed only when some exist, and the mapping is removed before the
            // descriptions themselves.
            if (resultList.Count > 0)
            {
                supportCategoryDAO.DeleteCategoryDescriptionMapping(_sourceCategory);
                supportCategoryDAO.DeleteCategoryDescriptions(resultList);
            }

            // delete category
            supportCategoryDAO.DeleteCategory(_sourceCategory);
        }

        public int GetCaseCount(DateTime _startDate, DateTime _endDate, bool _showPrivate, long _currentSupportCategoryId,
            IList _currentAndSubSupportCategoryIdList, IList _caseStatusList, bool _showAllStatuses, string _caseDiscriminator, Mandator _mandator)
        {
            return supportCategoryDAO.GetCaseCount(_startDate, _endDate, _showPrivate, _currentSupportCategoryId, _currentAndSubSupportCategoryIdList, _caseStatusList, _showAllStatuses, _caseDiscriminator, _mandator);
        }

        public void DeleteSupportCategoryRelationsWithConfigurationItem(ConfigurationItem _currentItem)
        {
            supportCategoryDAO.RemoveSupportCategoryRelationsWithConfigurationItem(_currentItem);
        }

        public DataTable GetRawDataExportSupportCategories(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            return supportCategoryDAO.GetRawDataExportSupportCategories(_currentSupportCategory, _currentAndSubCategoryIdList, _sortColumn, _sortOrder, _prepareForGUI, _mandator);
        }

        /// <summary>
        /// Get the SupportCategory specified for the service call creation.
        /// </summary>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        public SupportCategory GetSupportCategoryForServiceCallCreation(Mandator _mandator)
        {
            return GetSupportCategoryForServiceCallCreation(_mandator.Id);
        }

        public SupportCategory GetSupportCategoryForServiceCallCreation(long _mandatorId)
        {
            // When no category is configured, the result is null. More than one raises
            // IncorrectResultSizeDataAccessException again with an explanatory message, keeping
            // the DAO's exception as the inner one.
            try
            {
                return supportCategoryDAO.LoadSupportCategoryForServiceCallCreation(_mandatorId);
            }
            catch (EmptyResultDataAccessException)
            {
                return null;
            }
            catch (IncorrectResultSizeDataAccessException exception)
            {
                throw new IncorrectResultSizeDataAccessException("Database corrupted. Only one support category can be used for service call creation for given mandator.", exception);
            }
        }
        #endregion Save/Delete/Load
    }
}
