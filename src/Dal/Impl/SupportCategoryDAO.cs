using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The descriptions of a category are the tbDescription rows named in the relation table
    /// tbSupportCategory_tbDescription. A user may access the categories assigned
    /// (tbSupportCategory_tbSupportTeam) to the teams he is member of (tbUser_tbSupportTeam).
    /// </summary>
    public class SupportCategoryDAO : AbstractDAO, ISupportCategoryDAO
    {
        private const string CategoryIdsOfUser = "SELECT ct.tbSupportCategory_ID FROM tbSupportCategory_tbSupportTeam ct JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = ct.tbSupportTeam_ID";

        public SupportCategory LoadById(long _id)
        {
            return LoadById<SupportCategory>(_id);
        }

        public SupportCategory LoadByBoId(string _boId)
        {
            return LoadSingle<SupportCategory>("SELECT * FROM tbSupportCategory WHERE boSupportCategoryId = @p0", _boId);
        }

        /// <summary>
        /// Null when the category has no description in the locale.
        /// </summary>
        public Description LoadSupportCategoryDescription(SupportCategory _supportCategory, Locale _locale)
        {
            IList descriptions = LoadCollection<Description>("SELECT d.* FROM tbDescription d JOIN tbSupportCategory_tbDescription cd ON cd.tbDescription_ID = d.tbDescription_ID"
                + " WHERE cd.tbSupportCategory_ID = @p0 AND d.tbLocale_ID = @p1 ORDER BY d.tbDescription_ID LIMIT 1", _supportCategory, _locale);
            return descriptions.Count == 0 ? null : (Description)descriptions[0];
        }

        public DataTable LoadAllSupportCategoryDescriptions()
        {
            return Query("SELECT l.boLocaleId, cd.tbSupportCategory_ID, d.description FROM tbSupportCategory_tbDescription cd JOIN tbDescription d ON d.tbDescription_ID = cd.tbDescription_ID"
                + " LEFT JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID");
        }

        public DataTable LoadAllSupportCategoryBoIDs()
        {
            return Query("SELECT tbSupportCategory_ID, boSupportCategoryId FROM tbSupportCategory");
        }

        /// <summary>
        /// The categories of the mandator (in UserCategories mode those the user with the bo id may
        /// access) with their parent and level, parents before children. Counting cases stays out:
        /// no caller asks for it.
        /// </summary>
        public DataTable LoadSupportCategoriesByFilter(SupportCategoryDAOFilterMode _mode, bool _countCases, string _discriminator, string _boUserID, bool _countAssignedCases, bool _countClosedCases, bool _countPrivateCases, bool _countMessageCustomerOnly, int _countLevel, IList _supportTeamsOfSessionUser, long _mandator, long _assignedSupportTeamId)
        {
            if (_countCases) throw new NotSupportedException();
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("tbMandator_ID = " + filter.P(_mandator));
            if (_mode == SupportCategoryDAOFilterMode.UserCategories)
            {
                filter.Add("tbSupportCategory_ID IN (" + CategoryIdsOfUser + " JOIN tbUser u ON u.tbUser_ID = ut.tbUser_ID WHERE u.boUserId = " + filter.P(_boUserID) + ")");
            }
            return Query("SELECT tbSupportCategory_ID, tbParentCategory_ID, boSupportCategoryId, hierarchyLevel FROM tbSupportCategory" + filter.Where + " ORDER BY hierarchyLevel, boSupportCategoryId", filter.Values);
        }

        /// <summary>
        /// One row per category of the list (or the current category where there is no list) and
        /// mandator, its assigned teams comma separated; for the GUI only names, else also ids.
        /// </summary>
        public DataTable GetRawDataExportSupportCategories(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            string columns = _prepareForGUI
                ? "sc.boSupportCategoryId AS supportCategory, parent.boSupportCategoryId AS parentCategory, sc.hierarchyLevel, sc.createCases, sc.emailSenderAddress, pg.boPriorityGroupId AS priorityGroup"
                : "sc.tbSupportCategory_ID, sc.boSupportCategoryId AS supportCategory, sc.tbParentCategory_ID, parent.boSupportCategoryId AS parentCategory, sc.hierarchyLevel, sc.createCases, sc.emailSenderAddress, sc.tbPriorityGroup_ID, pg.boPriorityGroupId AS priorityGroup";
            IList ids = _currentAndSubCategoryIdList ?? new ArrayList { _currentSupportCategory };
            return Query("SELECT " + columns + ", (SELECT string_agg(t.name, ', ' ORDER BY t.name) FROM tbSupportCategory_tbSupportTeam ct JOIN tbSupportTeam t ON t.tbSupportTeam_ID = ct.tbSupportTeam_ID"
                + " WHERE ct.tbSupportCategory_ID = sc.tbSupportCategory_ID) AS supportTeams FROM tbSupportCategory sc LEFT JOIN tbSupportCategory parent ON parent.tbSupportCategory_ID = sc.tbParentCategory_ID"
                + " LEFT JOIN tbPriorityGroup pg ON pg.tbPriorityGroup_ID = sc.tbPriorityGroup_ID WHERE sc.tbSupportCategory_ID = ANY(@p0) AND sc.tbMandator_ID = @p1"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "supportCategory"), CaseQueryFilter.Ids(ids), _mandator);
        }

        public IList LoadSupportCategoryIDsByUser(User _user)
        {
            DataTable table = Query("SELECT DISTINCT ct.tbSupportCategory_ID FROM tbSupportCategory_tbSupportTeam ct JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = ct.tbSupportTeam_ID"
                + " WHERE ut.tbUser_ID = @p0 ORDER BY ct.tbSupportCategory_ID", _user);
            ArrayList ids = new ArrayList();
            foreach (DataRow row in table.Rows) ids.Add(Convert.ToInt64(row["tbSupportCategory_ID"]));
            return ids;
        }

        /// <summary>
        /// The direct children of the category (without one, the root categories of the mandator of
        /// the user's current role), with the category itself first if asked; without case admin
        /// mode only those the user may access.
        /// </summary>
        public IList LoadChildCategoriesByUser(User _user, SupportCategory _parentCategory, bool _userHasCaseAdminMode, bool _includeParentCategory)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            if (_parentCategory == null)
            {
                filter.Add("tbParentCategory_ID IS NULL AND tbMandator_ID = " + filter.P(_user.currentRole.mandator.Id));
            }
            else
            {
                string parent = filter.P(_parentCategory.Id);
                filter.Add(_includeParentCategory ? "(tbParentCategory_ID = " + parent + " OR tbSupportCategory_ID = " + parent + ")" : "tbParentCategory_ID = " + parent);
            }
            if (!_userHasCaseAdminMode)
            {
                filter.Add("tbSupportCategory_ID IN (" + CategoryIdsOfUser + " WHERE ut.tbUser_ID = " + filter.P(_user.Id) + ")");
            }
            return LoadCollection<SupportCategory>("SELECT * FROM tbSupportCategory" + filter.Where + " ORDER BY hierarchyLevel, boSupportCategoryId", filter.Values);
        }

        public void SaveCategory(SupportCategory _currentCategory)
        {
            SaveObject(_currentCategory);
        }

        public int LoadCategoryChildCount(SupportCategory _category)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCategory WHERE tbParentCategory_ID = @p0", _category));
        }

        /// <summary>
        /// Deletes the links of the category to its descriptions (not the descriptions).
        /// </summary>
        public void DeleteCategoryDescriptionMapping(SupportCategory _category)
        {
            Execute("DELETE FROM tbSupportCategory_tbDescription WHERE tbSupportCategory_ID = @p0", _category);
        }

        public IList LoadSupportCategoryDescriptions(SupportCategory _category)
        {
            return LoadCollection<Description>("SELECT d.* FROM tbDescription d JOIN tbSupportCategory_tbDescription cd ON cd.tbDescription_ID = d.tbDescription_ID WHERE cd.tbSupportCategory_ID = @p0 ORDER BY d.tbDescription_ID", _category);
        }

        public void DeleteCategoryDescriptions(IList _descriptions)
        {
            Execute("DELETE FROM tbDescription WHERE tbDescription_ID = ANY(@p0)", CaseQueryFilter.Ids(_descriptions));
        }

        public void DeleteCategory(SupportCategory _sourceCategory)
        {
            DeleteObject(_sourceCategory);
        }

        public IList LoadCategoryChilds(SupportCategory _sourceCategory)
        {
            return LoadCollection<SupportCategory>("SELECT * FROM tbSupportCategory WHERE tbParentCategory_ID = @p0 ORDER BY boSupportCategoryId", _sourceCategory);
        }

        public IList<string> LoadAllCategoryEMailAddresses()
        {
            DataTable table = Query("SELECT DISTINCT emailSenderAddress FROM tbSupportCategory WHERE emailSenderAddress <> '' ORDER BY emailSenderAddress");
            List<string> addresses = new List<string>();
            foreach (DataRow row in table.Rows)
                foreach (string address in ((string)row["emailSenderAddress"]).Split(new char[] { ';', ',' }))
                    if (address.Trim().Length > 0) addresses.Add(address.Trim());
            return addresses;
        }

        /// <summary>
        /// The cases of the categories of the list (or the current category where there is no
        /// list) and mandator created in the period; private ones only when asked for, of the
        /// statuses unless all are asked for, and of the discriminator where one is given.
        /// </summary>
        public int GetCaseCount(DateTime _startDate, DateTime _endDate, bool _showPrivate, long _currentSupportCategoryId, IList _currentAndSubSupportCategoryIdList, IList _caseStatusList, bool _showAllStatuses, string _caseDiscriminator, Mandator _mandator)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubSupportCategoryIdList ?? new ArrayList { _currentSupportCategoryId }, _mandator, _showPrivate).Period("c.dateCreated", _startDate, _endDate);
            if (!_showAllStatuses)
            {
                int[] statuses = new int[_caseStatusList.Count];
                for (int i = 0; i < statuses.Length; i++) statuses[i] = Convert.ToInt32(_caseStatusList[i]);
                filter.Add("c.caseStatus = ANY(" + filter.P(statuses) + ")");
            }
            if (!string.IsNullOrEmpty(_caseDiscriminator)) filter.Add("c.discriminator = " + filter.P(_caseDiscriminator));
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID" + filter.Where, filter.Values));
        }

        public void RemoveSupportCategoryRelationsWithConfigurationItem(ConfigurationItem _currentItem)
        {
            Execute("UPDATE tbSupportCategory SET tbConfigurationItem_ID = NULL WHERE tbConfigurationItem_ID = @p0", _currentItem);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the mandator has no such category and
        /// IncorrectResultSizeDataAccessException when it has several.
        /// </summary>
        public SupportCategory LoadSupportCategoryForServiceCallCreation(long _mandatorId)
        {
            return LoadSingle<SupportCategory>("SELECT * FROM tbSupportCategory WHERE categoryForServiceCallIncidentsFromMobileClient = true AND tbMandator_ID = @p0", _mandatorId);
        }
    }
}
