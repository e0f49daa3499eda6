/*
 * Serves configuration items to the rest of the application. It loads them through the DAO, runs
 * searches built from a cloned meta search, saves them together with history entries and custom
 * attributes, and maintains parent/child relations between them. Before any search runs, filters
 * for the current user's mandator, for deleted items and for role-based security are added to it.
 * The DAO queries get the same role restriction as a ConfigurationItemDataRestrictiveSearchParams
 * object built from the current principal. Collaborators come in through the property setters, and
 * each must be set before a method that uses it is called.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;
using System.Linq;

using Spring.Validation;
using Spring.Transaction.Interceptor;

using CalsaVel.Support;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Keeps no per-request state of its own: every security decision is read again from
    /// userContextManager on each call, so one instance can serve successive users as long as that
    /// manager reports the right user.
    /// </summary>
    public class ConfigurationItemManager : IConfigurationItemManager
    {
        #region private properties

        private IConfigurationItemDAO configurationItemDAO;
        private IConfigurationItemHistoryManager configurationItemHistoryManager;
        protected ICustomAttributeManager customAttributeManager;
        protected ICustomAttributeGroupManager customAttributeGroupManager;
        protected IGlobalSettings globalSettings;
        private Searcher searcher;
        /// <summary>
        /// Holds the value returned by Clone() on the meta search given to CIMetaSearch.
        /// CreateSearch and every MetaFilters lookup in this class use this instance.
        /// </summary>
        private IMetaSearch ciMetaSearch;
        private ISupportCategoryManager supportCategoryManager;
        protected IUserContextManager userContextManager;
        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
        /// <summary>
        /// Passed unchanged to the DAO when service report data is loaded; this class never reads
        /// these two maps itself.
        /// </summary>
        private Dictionary<long, string> quantityDescriptions;
        private Dictionary<long, string> priceDescriptions;

        #endregion

        #region properties

        /// <summary>
        /// DAO for the configurationItem
        /// </summary>
        public IConfigurationItemDAO ConfigurationItemDAO
        {
            get { return configurationItemDAO; }
            set { configurationItemDAO = value; }
        }

        /// <summary>
        /// Manager for the configurationItemHistory
        /// </summary>
        public IConfigurationItemHistoryManager ConfigurationItemHistoryManager
        {
            set { configurationItemHistoryManager = value; }
        }

        public ICustomAttributeManager CustomAttributeManager
        {
            set { customAttributeManager = value; }
        }

        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set { customAttributeGroupManager = value; }
        }

        public ISupportCategoryManager SupportCategoryManager
        {
            set { supportCategoryManager = value; }
        }

        public IGlobalSettings GlobalSettings
        {
            get { return globalSettings; }
            set { globalSettings = value; }
        }

        public Searcher Searcher
        {
            set { searcher = value; }
        }

        public IMetaSearch CIMetaSearch
        {
            // Calls Clone() on the incoming value, so assigning null throws a
            // NullReferenceException instead of clearing the field.
            set { ciMetaSearch = value.Clone(); }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }
        public Dictionary<long, string> QuantityDescriptions
        {
            set { quantityDescriptions = value; }
        }

        public Dictionary<long, string> PriceDescriptions
        {
            set { priceDescriptions = value; }
        }

        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set { customAttributeHeaderDAO = value; }
        }

        /// <summary>
        /// The getter is protected and is only read by
        /// GetSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs, which loads the case
        /// through it.
        /// </summary>
        public ICaseManager CaseManager
        {
            protected get;
            set;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Defines the search parameters for restricted access to
        /// Configuration items, based on the userId authorizations.
        /// </summary>
        private ConfigurationItemDataRestrictiveSearchParams ConfigurationItemDataRestrictiveSearchParams
        {
            // Builds a new object on every read, so each DAO call sees the roles of the principal
            // current at that moment. CI.Display.All wins and sets only SearchAll. Otherwise
            // MyCompanyHierarchy is checked before MyCompany, and at most one of those flags is
            // set. A user with none of the three roles gets an object with all three flags left at
            // their defaults.
            get
            {
                //Security
                IPrincipal principal = userContextManager.CurrentPrincipal;
                // Both userContextManager values are dereferenced without a null check, so this
                // property needs a logged-in user.
                User currentUser = userContextManager.CurrentUser;
                ConfigurationItemDataRestrictiveSearchParams _ciDARestriction = new ConfigurationItemDataRestrictiveSearchParams();

                _ciDARestriction.UserId = currentUser.Id;
                // A user without a company gets CompanyId 0. UserId is set in every case, whatever
                // the roles.
                _ciDARestriction.CompanyId = currentUser.company != null ? currentUser.company.Id : 0;

                if (!principal.IsInRole("CI.Display.All"))
                {
                    if (principal.IsInRole("CI.Display.MyCompanyHierarchy"))
                    {
                        _ciDARestriction.SearchMyCompanyHierarchical = true;
                    }
                    else if (principal.IsInRole("CI.Display.MyCompany"))
                    {
                        _ciDARestriction.SearchMyCompany = true;
                    }
                }
                else
                {
                    _ciDARestriction.SearchAll = true;
                }
                return _ciDARestriction;
            }
        }

        /// <summary>
        /// Returns a search with no default filters. Mandator, deleted-item and security filters
        /// are only added once it runs through PerformCISearch, PerformCIQuickSearch or
        /// CreateDefaultSearchFilter.
        /// </summary>
        public ISearch CreateSearch()
        {
            ISearch newSearch = searcher.CreateSearch(ciMetaSearch);
            return newSearch;
        }
        
        /// <summary>
        /// Executes a search for configuration items.
        /// </summary>
        /// <param name="_search">the search to be performed</param>
        /// <returns>the result as a DataTable</returns>
        public virtual DataTable PerformCISearch(ISearch _search)
        {
            // Adds the default filters to the caller's own search object before executing it, so
            // the caller's instance ends up holding them.
            this.AddDefaultFilters(_search);

            return this.searcher.Execute(_search);
        }

        /// <summary>
        /// Adds the default Filters for CI search
        /// </summary>
        /// <param name="_search"></param>
        private void AddDefaultFilters(ISearch _search)
        {
            // filter for Mandator
            IPrincipal principal = this.userContextManager.CurrentPrincipal;
            User currentUser     = this.userContextManager.CurrentUser;            
            
            // Every search is limited to the mandator of the current user's current role, whatever
            // roles the user has.
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["Mandator"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["MandatorID"].Value       = currentUser.currentRole.mandator.Id;
            _search.AddFilter(metaFilter.Name, parameterCollection);
           
            // ignore deletedCIs...
            this.AddFilterForDeletedCIs(_search);

            // Security
            if (!principal.IsInRole("CI.Display.All"))
            {
                // The hierarchy filter needs a company id. A user who has the hierarchy role but
                // no company falls through to the MyCompany branch instead. For example, a user
                // holding only MyCompanyHierarchy with company null ends up with a MyCompany
                // filter of CompanyID 0 and their own UserID.
                if (principal.IsInRole("CI.Display.MyCompanyHierarchy") && currentUser.company != null)
                {
                    metaFilter = this.ciMetaSearch.MetaFilters["MyCompanyHierarchy"];
                    parameterCollection = metaFilter.CreateBlankParameters();
                    parameterCollection["CompanyID"].Value = currentUser.company.Id;
                    _search.AddFilter(metaFilter.Name, parameterCollection);
                }
                else
                {
                    // Reached for users without CI.Display.All whose hierarchy filter could not be
                    // applied. The flag passed in decides whether their company id goes into the
                    // filter or 0 does.
                    this.BuildSearchMyCompany(_search, principal.IsInRole("CI.Display.MyCompany"));
                }
            }
        }

        /// <summary>
        /// For ignoring deleted cis, force the search expression before executing
        /// </summary>
        /// <param name="_search"></param>
        private void AddFilterForDeletedCIs(ISearch _search)
        {
            // Starts true, so a search with no "AddDeletedConfigurationItems" filter, or with only
            // disabled ones, gets the ignore filter. A single enabled filter anywhere in the
            // search or its child searches is enough to leave it out.
            bool addFilterIgnoreDeletedCis = true;
            FilterCollection filtersInSearch = _search.GetFilterFromSearchOrChildSearch(
                                                                 "AddDeletedConfigurationItems");
            foreach (IFilter addDeletedCIsFilter in filtersInSearch)
            {
                if (addDeletedCIsFilter.Enabled == true)
                {
                    addFilterIgnoreDeletedCis = false;
                }
            }
            if (addFilterIgnoreDeletedCis == true)
            {
                // Uses the AddFilter overload that takes the meta search instead of a parameter
                // collection, because this filter is added without parameter values.
                _search.AddFilter("IgnoreDeletedConfigurationItems", this.ciMetaSearch);
            }
        }
        
        private void BuildSearchMyCompany(ISearch _search, bool _includeMyCompany)
        {
            User currentUser                                    = this.userContextManager.CurrentUser;
            IMetaFilter myCompanyFilter                         = this.ciMetaSearch.MetaFilters["MyCompany"];
            FilterParameterCollection myCompanyParameterCollection = myCompanyFilter.CreateBlankParameters();
            // CompanyID is 0 when the user has no company or lacks the MyCompany role; otherwise
            // it is the user's company id. UserID always comes from the current user.
            myCompanyParameterCollection["CompanyID"].Value     = (currentUser.company != null && _includeMyCompany != false) ? currentUser.company.Id : 0;
            myCompanyParameterCollection["UserID"].Value        = currentUser.Id;
            _search.AddFilter(myCompanyFilter.Name, myCompanyParameterCollection);
        }
        
        /// <summary>
        /// Checkes if a given user has the right to access the Configuration item. 
        /// </summary>
        /// <param name="_ciId"></param>
        /// <returns></returns>
        public bool CheckIfCurrentUserHasRightToAccessConfigurationItem(long _ciId)
        {
            // Runs an ordinary CI search limited to one id, so the same mandator and role filters
            // used for listings decide access here.
            ISearch configurationItemSearch = this.CreateSearch();
            IMetaFilter searchByCiIdMetaFilter = this.ciMetaSearch.MetaFilters["ConfigurationItem"];
            FilterParameterCollection searchByCiIdParameters = searchByCiIdMetaFilter.CreateBlankParameters();
            searchByCiIdParameters["CiId"].Value = _ciId;
            configurationItemSearch.AddFilter(searchByCiIdMetaFilter.Name, searchByCiIdParameters);
            // This puts the filter where AddFilterForDeletedCIs looks for it. When it counts as
            // enabled, the ignore-deleted filter is left out, so a deleted item the user may see
            // still grants access.
            configurationItemSearch.AddFilter("AddDeletedConfigurationItems", this.ciMetaSearch); // this is necessary
            DataTable searchResult = this.PerformCISearch(configurationItemSearch);

            // A null table and an empty table both mean the user has no access.
            if (searchResult != null && searchResult.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Adds the default filters (Mandator, IgnoreDeletedCIs, Security) to the given search
        /// </summary>
        /// <param name="_search"></param>
        public void CreateDefaultSearchFilter(ISearch _search)
        {
            this.AddDefaultFilters(_search);
        }
        
        public ConfigurationItem GetConfigurationItemById(long _id)
        {
            return this.configurationItemDAO.LoadById(_id);
        }

        public ConfigurationItem GetConfigurationItemByBoId(string _boId)
        {
            return this.configurationItemDAO.LoadByBoId(_boId);
        }

        public IList GetConfigurationItemsByIds(IList _ids)
        {
            return this.configurationItemDAO.LoadConfigurationItemsByIds(_ids);
        }

        public IList GetConfigurationItemsByName(string _configurationItemName)
        {
            return this.configurationItemDAO.LoadConfigurationItemsByName(_configurationItemName);
        }

        /// <summary>
        /// gets all assigned configurationItems for the given case
        /// </summary>
        /// <param name="_case"></param>
        /// <returns>Collection of assigned configurationItems</returns>
        public IList GetConfigurationItemsOfCase(Case _case)
        {
            // Dereferences _case, so a null case throws before the DAO is reached.
            return this.GetConfigurationItemsOfCase(_case.Id);
        }
        
        public IList GetConfigurationItemsOfCase(long _caseId)
        {
            return this.configurationItemDAO.LoadAllConfigurationItemsOfCase(_caseId);
        }

        public IList GetConfigurationItemsOfKnowledgeBaseArticle(KnowledgeBaseArticle _kba)
        {
            return this.configurationItemDAO.LoadAllConfigurationItemsOfKnowledgeBaseArticle(_kba);
        }

        /// <summary>
        /// Collects the roots of every item in the list into one list without duplicates, judged by
        /// ArrayList.Contains and so by the items' Equals. Example: items A and B that both lead up
        /// to root R give [R]; an empty input gives an empty list.
        /// </summary>
        public IList GetTopLevelConfigurationItems(IList _configurationItems)
        {
            IList result = new ArrayList();
            for (int i = 0; i < _configurationItems.Count; i++)
            {
                // Each element is passed on after an "as" cast, so an element that is not a
                // ConfigurationItem reaches the single-item overload as null.
                IList parentCis = this.GetTopLevelConfigurationItems(_configurationItems[i] as ConfigurationItem);
                for (int j = 0; j < parentCis.Count; j++)
                {
                    if (result.Contains(parentCis[j] as ConfigurationItem) == false)
                    {
                        result.Add(parentCis[j] as ConfigurationItem);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Climbs the parent links recursively, and an item with no parents is its own root.
        /// Example: C has parent B, and B has parent A, which has no parents; the result is [A]. If
        /// D has parents B and C that both lead to A, A appears once. The recursion ends only if
        /// the parent chain has no cycles, which CreateConfigurationItemRelation checks before it
        /// adds a relation.
        /// </summary>
        public IList GetTopLevelConfigurationItems(ConfigurationItem _configurationItem)
        {
            IList result    = new ArrayList();
            IList parentCis = this.configurationItemDAO.LoadParentConfigurationItems(_configurationItem);

            if (parentCis.Count > 0)
            {
                for (int i = 0; i < parentCis.Count; i++)
                {
                    IList resultBuffer = this.GetTopLevelConfigurationItems(parentCis[i] as ConfigurationItem);
                    for (int j = 0; j < resultBuffer.Count; j++)
                    {
                        if (result.Contains(resultBuffer[j] as ConfigurationItem) == false)
                        {
                            result.Add(resultBuffer[j]);
                        }
                    }
                }
            }
            else
            {
                result.Add(_configurationItem as ConfigurationItem);
            }

            return result;
        }

        public IList GetAllTopLevelConfigurationItems()
        {
            // Top-level items are fetched for the mandator of the current role only.
            return this.configurationItemDAO.LoadAllTopLevelConfigurationItems(this.userContextManager.CurrentUser.currentRole.mandator);
        }

        public IList GetConfigurationItemCollectionByEightDReport(EightDReport _report)
        {
            return this.configurationItemDAO.LoadConfigurationItemCollectionByEightDReport(_report);
        }

        public DataTable GetConfigurationItemsOfCompany(Company _company, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand)
        {
            // Without a company, "only assigned" would have nothing to be assigned to. When
            // _showOnlyAssigned is false, a null company is allowed and sent as CompanyID 0.
            if (_showOnlyAssigned == true && _company == null)
            {
                throw new ArgumentException("_company must not be null when _showOnlyAssigned is true! ");
            }

            ISearch ciSearch = this.CreateSearch();
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["AssignedCompanies"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["CompanyID"].Value = _company != null ? _company.Id : 0L;
            parameterCollection["ShowOnlyAssigned"].Value = _showOnlyAssigned;
            // Only the AssignedCompanies filter is added here. Keyword, sorting and the default
            // filters come from PerformCIQuickSearch.
            ciSearch.AddFilter("AssignedCompanies", parameterCollection);

            DataTable result = this.PerformCIQuickSearch(ciSearch, _keyword, _sortCommand);
            return result;
        }

        public DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand)
        {
            ISearch ciSearch = this.CreateSearch();
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["AssignedServiceCalls"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["ServiceCallID"].Value    = _serviceCallId;
            parameterCollection["ShowOnlyAssigned"].Value = _showOnlyAssigned;
            // Follows the same pattern as the company variant, but with no null check because the
            // id is a value type. The assignment filter is passed to PerformCIQuickSearch, which
            // adds keyword, sort and default filters.
            ciSearch.AddFilter("AssignedServiceCalls", parameterCollection);

            DataTable result = this.PerformCIQuickSearch(ciSearch, _keyword, _sortCommand);
            return result;
        }

        public DataTable GetConfigurationItemsOfUser(long _userId, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand)
        {
            ISearch ciSearch = this.CreateSearch();
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["AssignedUsers"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["UserID"].Value           = _userId;
            parameterCollection["ShowOnlyAssigned"].Value = _showOnlyAssigned;
            // Same pattern again, keyed by user id. PerformCIQuickSearch then applies the current
            // user's own security filters on top.
            ciSearch.AddFilter("AssignedUsers", parameterCollection);

            DataTable result = this.PerformCIQuickSearch(ciSearch, _keyword, _sortCommand);
            return result;
        }

        /// <summary>
        /// Replaces any sort and keyword from earlier runs on the same search, so the search can be
        /// reused. An empty or null keyword means no keyword filter. Like PerformCISearch, this
        /// adds the mandator, deleted items and security filters.
        /// </summary>
        protected DataTable PerformCIQuickSearch(ISearch _search, string _keyword, SortCommand _sortCommand)
        {
            _search.ClearSortCommands();
            _search.AddSortCommand(_sortCommand);
            // Removing any old Keyword filter first means a later call with an empty keyword does
            // not keep the previous call's filter.
            _search.RemoveFilterByName("Keyword");

            if (!string.IsNullOrEmpty(_keyword))
            {
                IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["Keyword"];
                FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();

                parameterCollection["Keyword"].Value = _keyword;

                _search.AddFilter("Keyword", parameterCollection);
            }

            // Default filters are added after the keyword and sort, just before execution, so
            // every quick search is limited by mandator, deleted state and role.
            this.AddDefaultFilters(_search);
            DataTable result = this.searcher.Execute(_search);
            return result;
        }

        public DataTable GetConfigurationItemsOfCase(long _caseId, string _sortColumn, string _sortOrder)
        {
            // Same DAO call as GetAssignedConfigurationItemsForCase, capped at
            // globalSettings.selectTopNumber rows and limited by the current user's role
            // restriction.
            DataTable result =
                this.configurationItemDAO.LoadConfigurationItemsOfCase(_caseId, _sortColumn, _sortOrder, 
                                                                       this.globalSettings.selectTopNumber,
                                                                       this.ConfigurationItemDataRestrictiveSearchParams);
            return result; 
        }


        public DataTable GetConfigurationItemRelationsForTree(long _mandatorId)
        {
            // Unlike the other DAO lookups, this one gets only the mandator id passed in by the
            // caller, with no role restriction object.
            DataTable dt = this.configurationItemDAO.LoadConfigurationItemRelationsForTree(_mandatorId);
            return dt;
        }

        public DataTable FindConfigurationItemParentRelations(ConfigurationItem _configurationItem, string _sortColumn, string _sortOrder)
        {
            DataTable result;
            result = this.configurationItemDAO.FindConfigurationItemParentRelations(_configurationItem, 
                                                                                    _sortColumn, _sortOrder,
                                                                                    this.globalSettings.selectTopNumber,
                                                                                    this.ConfigurationItemDataRestrictiveSearchParams);

            return result;
        }

        public DataTable FindTopLevelConfigurationItemsForPool(IEnumerable<SortCommand> _sortCommand)
        {
            // Passes null as the id collection, which the overload below forwards to the DAO.
            return this.FindTopLevelConfigurationItemsForPool(null, _sortCommand);
        }

        public DataTable FindTopLevelConfigurationItemsForPool(IList _idCollection, IEnumerable<SortCommand> _sortCommand)
        {
            long mandatorId = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable result = null;
            // A null collection is forwarded to the DAO. An empty collection skips the query and
            // returns null rather than an empty table, so callers must handle null. A list with at
            // least one id is queried normally.
            if ((_idCollection == null) || (_idCollection.Count > 0))
            {
                result = this.configurationItemDAO.FindTopLevelConfigurationItemsForPool(_idCollection, _sortCommand, 
                                                                                         mandatorId, 
                                                                                         this.ConfigurationItemDataRestrictiveSearchParams);
            }
            return result;
        }

        /// <summary>
        /// searchParams for search ConfigurationItems by name
        /// </summary>
        /// <param name="_searchParams"></param>
        /// <returns></returns>
        public virtual DataTable FindConfigurationItems(ConfigurationItemSearchParams _searchParams)
        {   
            // Passes 0 for both the user id and the case id, and caps the result at
            // globalSettings.selectTopNumber.
            return this.GetConfigurationItemsWithUserCIAndOrCaseCI(_searchParams, 0, 0, this.globalSettings.selectTopNumber);
        }

        protected DataTable GetConfigurationItemsWithUserCIAndOrCaseCI(ConfigurationItemSearchParams _searchParams,
                                                                       long _userId, 
                                                                       long _caseId,
                                                                       int _topNumber)
        {
            // The mandator of the current role is always added, so the caller cannot choose the
            // mandator.
            long mandatorId = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            return this.configurationItemDAO.GetConfigurationItemsWithUserCIAndOrCaseCI(_searchParams, _userId, _caseId, _topNumber, 
                                                                                        mandatorId, 
                                                                                        this.ConfigurationItemDataRestrictiveSearchParams);
        }

        public DataTable GetAssignedConfigurationItemsForCase(long _caseId, string _sortColumn, string _sortOrder)
        {
            return this.configurationItemDAO.LoadConfigurationItemsOfCase(_caseId, _sortColumn, _sortOrder, 
                                                                          this.globalSettings.selectTopNumber,
                                                                          this.ConfigurationItemDataRestrictiveSearchParams);
        }

        public DataTable GetAssignedConfigurationItemsForCase(long _caseId)
        {
            // Default ordering is by the "name" column, descending.
            return this.GetAssignedConfigurationItemsForCase(_caseId, "name", "DESC");
        }

        public virtual DataTable GetConfigurationItemsWithServiceCall(ConfigurationItemSearchParams _searchParams, long _serviceCallId)
        {
            // Forwards to the protected overload with the configured row limit; subclasses can
            // call that overload with a different limit.
            return GetConfigurationItemsWithServiceCall(_searchParams, _serviceCallId, this.globalSettings.selectTopNumber);
        }

        protected DataTable GetConfigurationItemsWithServiceCall(ConfigurationItemSearchParams _searchParams, long _serviceCallId, int _selectTopNumber)
        {
            long mandatorId = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            // Passes the current mandator, but unlike FindConfigurationItems no role-based
            // restriction object is passed to this DAO call.
            return this.configurationItemDAO.GetConfigurationItemsWithServiceCall(_searchParams, _serviceCallId, _selectTopNumber, mandatorId);
        }
 

        /// <summary>
        /// Returns all ConfigurationItems concerned to a ServiceCall defined by his ID
        /// the ConfigurationItems are Ordered  after _sortedColumn and sorted after _sortOrder (ascending, descending)
        /// </summary>
        public DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _sortColumn, ListSortDirection _sortOrder)
        {
            // The row limit comes from globalSettings.selectTopNumber; the sort column and
            // direction are passed on as given.
            return this.configurationItemDAO.GetConfigurationItemsOfServiceCall(_serviceCallId, _sortColumn, _sortOrder, this.globalSettings.selectTopNumber);
        }
  
        /// <summary>
        /// Returns all ConfigurationItems concerned to a EightDReport defined by his ID
        /// </summary>
        public DataTable GetConfigurationItemsByEightDReportId(long _eightDReportId)
        {
            return this.configurationItemDAO.LoadConfigurationItemsByEightDReportId(_eightDReportId);
        }

        public DataTable GetConfigurationItemsForExport(IList _configurationItemIDCollection, bool _includeCustomers, 
                                                        bool _includeHistory, bool _includeCases, bool _includeProblems, 
                                                        bool _includeServiceCalls)
        {
            // The five include flags are passed straight through, and the role restriction of the
            // current user is added to them.
            return this.configurationItemDAO.FindConfigurationItemsForExport(_configurationItemIDCollection,
                                                                             _includeCustomers, _includeHistory,
                                                                             _includeCases, _includeProblems,
                                                                             _includeServiceCalls,
                                                                             this.ConfigurationItemDataRestrictiveSearchParams);
        }

        public DataTable GetConfigurationItemsOfCaseForRelationControl(Case _case, SortCommand _sortCommand)
        {
            // Checked before any search is built, because the case id is needed for the filter.
            if (_case == null)
            {
                throw new ArgumentException("the case must not be null!");
            }
            ISearch ciSearch = this.CreateSearch();
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["AssignedIncidents"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["IncidentId"].Value       = _case.Id;
            // OnlyAssigned is fixed to true, and the empty keyword means PerformCIQuickSearch adds
            // no keyword filter.
            parameterCollection["OnlyAssigned"].Value     = true;
            ciSearch.AddFilter(metaFilter.Name, parameterCollection);

            DataTable result = this.PerformCIQuickSearch(ciSearch, string.Empty, _sortCommand);
            return result;
        }

        public DataTable GetConfigurationItemsOfSlaPositionForRelationControl(ServiceLevelAgreementPosition _slaPos, bool _onlyAssigned, 
                                                                              bool _onlyOfCustomer, string _searchExpression, 
                                                                              SortCommand _sortCommand)
        {
            // When only assigned items are wanted, an SLA position is required. Otherwise a null
            // position is sent as SlaPosId 0.
            if (_onlyAssigned == true && _slaPos == null)
            {
                throw new ArgumentException("the _slaPos must not be null when _showOnlyAssigned is true! ");
            }

            ISearch ciSearch       = this.CreateSearch();
            IMetaFilter metaFilter = this.ciMetaSearch.MetaFilters["AssignedSlaPos"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();
            parameterCollection["SlaPosId"].Value   = _slaPos != null ? _slaPos.Id : 0L;
            parameterCollection["OnlyAssigned"].Value = _onlyAssigned;
            ciSearch.AddFilter(metaFilter.Name, parameterCollection);

            if (_onlyOfCustomer == true)
            {
                metaFilter          = this.ciMetaSearch.MetaFilters["OnlyFromCustomer"];
                parameterCollection = metaFilter.CreateBlankParameters();
                // CustomerId is fixed at 0, and the company comes from the SLA position's
                // agreement, which makes this filter dereference _slaPos.
                parameterCollection["CustomerId"].Value = 0L;
                parameterCollection["CompanyId"].Value  = _slaPos.ServiceLevelAgreement.Company.Id;
                ciSearch.AddFilter(metaFilter.Name, parameterCollection);
            }
            // _searchExpression is used as the keyword, so an empty or null expression adds no
            // keyword filter.
            DataTable result = this.PerformCIQuickSearch(ciSearch, _searchExpression, _sortCommand);
            return result;
        }

        public DataTable GetConfigurationItemsOfProblemForRelationControl(Problem _problem, SortCommand _sortCommand)
        {
            if (_problem == null)
            {
                throw new ArgumentException("the problem must not be null! ");
            }
            ISearch ciSearch = this.CreateSearch();
            IMetaFilter metaFilter          = this.ciMetaSearch.MetaFilters["AssignedProblems"];
            FilterParameterCollection parameterCollection = metaFilter.CreateBlankParameters();

            // Works like the incident variant: the problem id filter with OnlyAssigned true and no
            // keyword.
            parameterCollection["ProblemId"].Value      = _problem.Id;
            parameterCollection["OnlyAssigned"].Value   = true;
            ciSearch.AddFilter(metaFilter.Name, parameterCollection);

            DataTable result = this.PerformCIQuickSearch(ciSearch, string.Empty, _sortCommand);
            return result;
        }

        public virtual IList<ConfigurationItemServiceReportViewSimple> GetConfigurationItemsForAutoComplete
                                                             (string _customAttributeGroupBoId)
        {
            // Calls the fuller overload with an empty search string and a count of 0.
            return GetConfigurationItemsForAutoComplete(string.Empty, 0, _customAttributeGroupBoId);
        }

        public IList<ConfigurationItemServiceReportViewSimple> GetConfigurationItemsForAutoComplete
                                                            (string _searchString, int _count, string _customAttributeGroupBoId)
        {
            DataTable dt = this.configurationItemDAO.GetConfigurationItemsForAutoComplete(_searchString, _count,
                                                                                    _customAttributeGroupBoId);
            return this.GetSimpleViewsFromDataTable(dt);
        }

        public IList<ConfigurationItemServiceReportViewSimple> GetSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs(
                                                         string _searchString, 
                                                         int _count, 
                                                         long _supportCaseId, 
                                                         bool _onlyCustomerCis)
        {
            // The case is loaded through CaseManager first, because the DAO call takes the Case
            // object and not its id.
            Case supportCase = this.CaseManager.GetCaseById(_supportCaseId);
            DataTable dt = this.configurationItemDAO.LoadSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs(_searchString,
                                                                                                _count, supportCase, _onlyCustomerCis);
            // The DAO table must contain "boConfigurationItemID" and "name" columns for
            // GetSimpleViewsFromDataTable to read.
            return this.GetSimpleViewsFromDataTable(dt);
        }

        public ConfigurationItemServiceReportView GetConfigurationItemServiceReportView(string _boId,
                                                                                        string _customAttributeGroupBoId)
        {
            ConfigurationItemServiceReportView view = null;
            // Only the first row is used. When the table is null or has no rows, the method
            // returns null instead of an empty view.
            DataTable dt = this.configurationItemDAO.GetConfigurationItemServiceReportData(_boId, string.Empty,
                                                     this.quantityDescriptions, this.priceDescriptions,
                                                       _customAttributeGroupBoId, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                view = this.CreateConfigurationItemServiceReportView(dt.Rows[0]);
            }
            return view;
        }

        public IList<ConfigurationItemServiceReportView> GetConfigurationItemServiceReportViews
                                                          (string _customAttributeGroupBoId)
        {
            IList<ConfigurationItemServiceReportView> result = new List<ConfigurationItemServiceReportView>();
            DataTable dt = this.configurationItemDAO.GetConfigurationItemServiceReportData(string.Empty, string.Empty,
                                                              this.quantityDescriptions, this.priceDescriptions,
                                                        _customAttributeGroupBoId, false, false);
            // Each row becomes one view, in table order. An empty table gives an empty list; dt is
            // used without a null check.
            foreach (DataRow row in dt.Rows)
            {
                ConfigurationItemServiceReportView view = this.CreateConfigurationItemServiceReportView(row);
                result.Add(view);
            }
            return result;
        }

        private ConfigurationItemServiceReportView CreateConfigurationItemServiceReportView(DataRow _dataRow)
        {
            ConfigurationItemServiceReportView view = new ConfigurationItemServiceReportView();
            view.BoId                   = _dataRow["boConfigurationItemId"] as string;
            // This is an unboxing cast, so the column must hold an Int32. A long or decimal value
            // throws InvalidCastException.
            view.Id                     = (int) _dataRow["tbConfigurationItem_ID"];
            view.Name                   = _dataRow["name"] as string;
            // The quantity and price columns are read as strings through "as", so a non-string
            // value reaches ParserUtils.GetDecimal as null. The view's current value is passed as
            // the second argument.
            view.Quantity               = ParserUtils.GetDecimal(_dataRow["quantity"] as string, view.Quantity);
            view.Price                  = ParserUtils.GetDecimal(_dataRow["price"] as string, view.Price);
            return view;
        }

        [Transaction]
        public virtual void SaveConfigurationItem(ConfigurationItem _configurationItem)
        {
            // Passing null custom attributes skips both the header step and SetCustomAttributes,
            // so only the item and its history are saved.
            this.SaveConfigurationItemAndCustomAttributes(_configurationItem, null);
        }

        /// <summary>
        /// Ensures that the given custom attribute header is not null. If it is null, a new custom attribute header with default
        /// custom attribute group is created.
        /// </summary>
        /// <param name="_configurationItem"></param>
        private void EnsureConfigurationItemRelationAttributeHeader(ConfigurationItem _configurationItem) 
        {
            // An existing header is kept as it is. Only a missing one is created and given the
            // mandator's default group for the owner class "ConfigurationItem".
            if (_configurationItem.CustomAttributeHeader == null) 
            {
                _configurationItem.CustomAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _configurationItem.CustomAttributeHeader.CustomAttributeGroup =
                        this.customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass
                        ("ConfigurationItem", _configurationItem.mandator);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                    // A default custom attribute group cannot be found.
                }
            }

            // Saved in both cases, new or existing, and before the item itself, so the item is
            // saved with a header that has already been stored.
            this.customAttributeHeaderDAO.SaveCustomAttributeHeader(_configurationItem.CustomAttributeHeader);
        }
        [Transaction]
        public virtual void SaveConfigurationItemAndCustomAttributes(ConfigurationItem _configurationItem, IList _customAttributes)
        {
            // Worked out before Save, so the history branch below reflects whether the item was
            // new when the method was entered.
            bool isNew = !_configurationItem.isPersistent();
            if (isNew == true)
            {
                // Calls a hook that does nothing here; it is virtual so a subclass can assign an
                // id before the first save.
                this.GetNextId(_configurationItem);
                // DateTime.MinValue counts as "not set", so a creation date the caller has already
                // given is kept.
                if (_configurationItem.dateCreated.Equals(DateTime.MinValue))
                {
                    _configurationItem.dateCreated = DateTime.UtcNow;
                }
                if(_configurationItem.mandator == null)
                {
                    // A new item without a mandator takes the mandator of the current role;
                    // existing items keep theirs.
                    _configurationItem.mandator = userContextManager.CurrentUser.currentRole.mandator;
                }
            }

            _configurationItem.dateLastChanged = DateTime.UtcNow;
            // Every save, new or existing, stamps the UTC change time and adds one to
            // numberChanges. For example, an item saved with numberChanges 3 leaves with 4.
            _configurationItem.numberChanges += 1;

            if (_customAttributes != null)
            {
                // The header is only ensured when attributes are given, and this must happen
                // before Save so the stored item refers to the header.
                this.EnsureConfigurationItemRelationAttributeHeader(_configurationItem);
            }

            this.configurationItemDAO.Save(_configurationItem);

            // Save History
            if (isNew == true)
            {
                // The history entry is written after Save, inside the same [Transaction] method.
                this.configurationItemHistoryManager.CreateHistoryEntryOnConfigurationItemCreated(_configurationItem);
            }
            else
            {
                //it is an existing ConfigurationItem
                this.configurationItemHistoryManager.CreateHistoryEntryOnConfigurationItemSaved(_configurationItem);
            }

            if (_customAttributes != null)
            {
                // Runs last, after Save, because it uses _configurationItem.Id, the id of the item
                // just saved.
                this.customAttributeManager.SetCustomAttributes(_configurationItem.CustomAttributeHeader, 
                                                                _customAttributes, 
                                                                _configurationItem.Id, 
                                                                "ConfigurationItem");
            }
        }


        /// <summary>
        /// Empty in this class; SaveConfigurationItemAndCustomAttributes calls it only for items
        /// that are not yet persistent.
        /// </summary>
        protected virtual void GetNextId(ConfigurationItem _configurationItem)
        {   
        }

        
        
        [Transaction]
        public void DeleteConfigurationItemWithoutDeletingRelationBetweenConfigurationItemAndSupportCategory(ConfigurationItem
                                                                                                              _configurationItem)
        {
            // Removes the item's relations but keeps its support category links. The item is then
            // marked with status 0 and saved, not removed from storage.
            this.configurationItemDAO.DeleteConfigurationItemRelations(_configurationItem);
            _configurationItem.status = 0;
            this.configurationItemDAO.Save(_configurationItem);
        }

        [Transaction]
        public void DeleteConfigurationItem(ConfigurationItem _currentItem)
        {
            // Differs from the method above only in this step: support category links are removed
            // first, then relations, and then the item is marked with status 0 and saved.
            this.supportCategoryManager.DeleteSupportCategoryRelationsWithConfigurationItem(_currentItem);

            this.configurationItemDAO.DeleteConfigurationItemRelations(_currentItem);

            _currentItem.status = 0;

            this.configurationItemDAO.Save(_currentItem);
        }

        public DataTable FindConfigurationItemParentRelationsForPoolByIDCollection(IList _idCollection)
        {
            // Passes the id collection on unchanged, together with the current user's role
            // restriction.
            return this.configurationItemDAO.FindConfigurationItemParentRelationsForPoolByIdCollection(_idCollection,
                                                                                   this.ConfigurationItemDataRestrictiveSearchParams);
        }

        public DataTable FindConfigurationItemChildRelations(ConfigurationItem _configurationItem, string _sortColumn, string _sortOrder)
        {
            // Uses only the item's id; the overload chain ends in the four-argument version with a
            // null id list.
            DataTable result = this.FindConfigurationItemChildRelations(_configurationItem.Id, _sortColumn, _sortOrder);
            return result;
        }

        public DataTable FindConfigurationItemChildRelations(long _configurationItemId, string _sortColumn, 
                                                             string _sortOrder)
        {
            DataTable result = this.FindConfigurationItemChildRelations(_configurationItemId, _sortColumn, _sortOrder, null);
            return result;
        }

        public DataTable FindConfigurationItemChildRelations(long _configurationItemId, string _sortColumn, string _sortOrder, ArrayList _iDList)
        {
            // Capped at globalSettings.selectTopNumber rows and limited by the role restriction.
            // _iDList may be null, as the shorter overloads pass it.
            DataTable result = this.configurationItemDAO.FindConfigurationItemChildRelations(_configurationItemId, _sortColumn,
                                                                                    _sortOrder, _iDList,
                                                                                    this.globalSettings.selectTopNumber,
                                                                                    this.ConfigurationItemDataRestrictiveSearchParams);
            return result; 
        }

        [Transaction]
        public void CreateConfigurationItemRelation(ConfigurationItem _configurationItem, ConfigurationItem _configurationItemToRelate, 
                                                    int _relationType, int _relationInheritanceType)
        {
            // Both checks run before anything is written. A relation that already exists in either
            // direction, or one that fails validation, throws
            // ConigurationItemRelationInvalidException, so no relation and no history entry are
            // created.
            bool areConfigurationItemsRelated = this.AreConfigurationItemsRelated(_configurationItem.Id, _configurationItemToRelate.Id);
            bool isConfigurationItemRelationValid = this.ValidateConfigurationItemRelation(_configurationItem.Id, 
                                                                                           _configurationItemToRelate.Id, 
                                                                                           _relationInheritanceType);

            if (areConfigurationItemsRelated == false && isConfigurationItemRelationValid == true)
            {
                ConfigurationItem configurationItemParent;
                ConfigurationItem configurationItemChild;
                

                // Inheritance type 0 makes the item being related the parent. Any other type that
                // passed validation, which in practice is 1, makes _configurationItem the parent.
                // Example: relating A to B with type 0 stores B as parent of A.
                if (_relationInheritanceType == 0)
                {
                    configurationItemParent = _configurationItemToRelate;
                    configurationItemChild = _configurationItem;
                }
                else
                {
                    configurationItemParent = _configurationItem;
                    configurationItemChild = _configurationItemToRelate;
                }

                this.configurationItemDAO.CreateConfigurationItemRelation(configurationItemParent.Id, configurationItemChild.Id, _relationType);
                
                // The history entry is written inside the same transaction as the new relation.
                this.configurationItemHistoryManager.CreateHistoryEntryOnConfigurationItemsRelated(configurationItemParent, configurationItemChild);
            }
            else
            {
                throw new ConigurationItemRelationInvalidException("ConfigurationItem Relation between ci: " + _configurationItem.Id + 
                                                                    " and selected ci: " + _configurationItemToRelate.Id + " not valid!");
            }
        }


        public bool AreConfigurationItemsRelated(long _currentCI, long _selectedCI)
        {
            // Queries the relation in both argument orders, so a link stored either way counts.
            DataTable dt1 = this.configurationItemDAO.FindConfigurationItemRelations(_currentCI, _selectedCI);
            DataTable dt2 = this.configurationItemDAO.FindConfigurationItemRelations(_selectedCI, _currentCI);
                
            return dt1.Rows.Count > 0 || dt2.Rows.Count > 0;
        }

        /// <summary>
        /// This Method validate the ConfigurationItem Relation
        /// it looks through all involved ConfigurationItems and try to find out if the ci to relate is already selected.
        /// (recursive search)
        /// </summary>
        /// <param name="_currentCI"> currentCI ID </param>
        /// <param name="_selectedCI">selected CI ID</param>
        /// <returns>true if the relation is valid.
        /// Invalid if _selectedCI is already involved in the relation.
        /// Invalid if _currentCI and _selectedCI are the same.
        /// </returns>
        protected bool ValidateConfigurationItemRelation(long _currentCI, long _selectedCI, int _configurationItemInheritanceType)
        {
            // Stays true unless _selectedCI is reached during the walk, and the loop below stops
            // at the first false.
            bool tempRes = true;
            if (_currentCI != _selectedCI)
            {
                string tempColumn;
                DataTable dt;
                if (_configurationItemInheritanceType == 0)
                {
                    // Type 0 follows the ids in tbRelatedConfigurationItem_ID from rows looked up
                    // with the current id as first argument. Type 1 uses the reverse lookup and
                    // the tbConfigurationItem_ID column.
                    dt = this.configurationItemDAO.FindConfigurationItemRelations(_currentCI, 0);
                    tempColumn = "tbRelatedConfigurationItem_ID";
                }
                else if (_configurationItemInheritanceType == 1)
                {
                    dt = this.configurationItemDAO.FindConfigurationItemRelations(0, _currentCI);
                    tempColumn = "tbConfigurationItem_ID";
                }
                else
                {
                    throw new ConigurationItemRelationInvalidException("ConfigurationItem Relation inheritance type not supported: " + 
                                                                                       _configurationItemInheritanceType);
                }
                for (int i = 0; i < dt.Rows.Count && tempRes != false; i++)
                {
                    // Example for type 0: if A's rows list B, and B's rows list C, then validating
                    // A against C recurses from A to B and finds C, so the result is false.
                    long tempId = Convert.ToInt64(dt.Rows[i][tempColumn]);
                    if (tempId == _selectedCI)
                    {
                        tempRes = false;
                    }
                    else
                    {
                        tempRes = this.ValidateConfigurationItemRelation(tempId, _selectedCI, _configurationItemInheritanceType);
                    }
                }
            }
            else
            {
                // Relating an item to itself is always invalid.
                tempRes = false;
            }
            return tempRes;
        }

        public void RemoveConfigurationItemRelation(long _parentConfigurationItemID, long _childConfigurationItemID)
        {
            this.configurationItemDAO.DeleteConfigurationItemRelation(_parentConfigurationItemID, _childConfigurationItemID);
            // Deletes in both directions, so the link is removed whichever way round it was
            // stored.
            this.configurationItemDAO.DeleteConfigurationItemRelation(_childConfigurationItemID, _parentConfigurationItemID); // probably not existing
        }

        /// <summary>
        /// Checks if a configuration item BoId is not used in the system
        /// yet so that it is unique
        /// </summary>
        /// <param name="_configurationItemBoId">
        /// the BoId to be checked if it is unique
        /// </param>
        public bool IsConfigurationItemBoIdUnique(string _configurationItemBoId)
        {
            // The BoId only has to be unique within the current role's mandator; a count of 0
            // means unique.
            return this.configurationItemDAO.GetCountConfigurationItemsByBoId(_configurationItemBoId, 
                                 this.userContextManager.CurrentUser.currentRole.mandator) == 0;
        }

        #endregion

        #region Private methods

        private IList<ConfigurationItemServiceReportViewSimple> GetSimpleViewsFromDataTable(DataTable _dataTable)
        {
            IList<ConfigurationItemServiceReportViewSimple> result = new List<ConfigurationItemServiceReportViewSimple>();
            ConfigurationItemServiceReportViewSimple serviceReport;
            // One simple view per row, holding only BoId and name; an empty table gives an empty
            // list.
            foreach (DataRow row in _dataTable.Rows)
            {
                serviceReport = new ConfigurationItemServiceReportViewSimple();
                serviceReport.BoId = row["boConfigurationItemID"] as string;
                serviceReport.Name = row["name"] as string;
                result.Add(serviceReport);
            }
            return result;
        }
        #endregion
    }
}
