/*
 * Manages service level agreements (SLAs), their positions, responsible users and attachments for
 * the current user's mandator. Each save validates the entity, stamps the mandator, loads the
 * stored copy, saves, and writes a history entry for every field that differs. For a new entity it
 * writes a created entry plus entries for fields set to non-default values. Searches are built
 * from two injected meta-search definitions: SLA searches get mandator and role-based company
 * filters, and position searches get an ACTIVE status filter. The import methods stamp every
 * incoming item with one timestamp, save it, and then delete the items the DAO reports as older
 * than that timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using Spring.Dao;
using Spring.Transaction.Interceptor;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;
using CalsaVel.Domain.PersistenceUtils;
using CalsaVel.Data;
using log4net;

namespace CalsaVel.Service.DefaultImplementation {
    
    public class ServiceLevelAgreementManager : IServiceLevelAgreementManager
    {
        # region private fields
        /// <summary>
        /// Meta-search definition for SLA searches, taken from the injected value's Clone() result.
        /// It supplies the named filters (Mandator, Company, CompanyHierarchy, OnlyActive, Keyword,
        /// ConfigurationItems, SlaExternalIdUnique).
        /// </summary>
        private IMetaSearch slaMetaSearchQuery;
        /// <summary>
        /// Meta-search definition for position searches, taken from the injected value's Clone()
        /// result. It supplies the Sla, Status, Keyword and BoPositionIdUnique filters.
        /// </summary>
        private IMetaSearch slaPositionMetaSearchQuery;
        private readonly ILog log = LogManager.GetLogger(typeof(ServiceLevelAgreementManager));
        #endregion - private fields
        
        # region properties
        
        #region IoC properties
        #region public IMetaSearch ServiceLevelAgreementMetaSearchQuery

        /// <summary>
        /// Write-only injection point; stores Clone() of the value rather than the object passed
        /// in. Must be set before CreateSearch or any SLA filter helper is used, or those calls
        /// fail on a null field.
        /// </summary>
        public IMetaSearch ServiceLevelAgreementMetaSearchQuery
        {
            set { slaMetaSearchQuery = value.Clone(); }
        }
        #endregion

        #region public IMetaSearch SlaPositionMetaSearchQuery

        /// <summary>
        /// Write-only injection point for the position meta-search; stores Clone() of the value.
        /// Must be set before CreatePositionSearch runs.
        /// </summary>
        public IMetaSearch SlaPositionMetaSearchQuery
        {
            set { slaPositionMetaSearchQuery = value.Clone(); }
        }
        #endregion

        /// <summary>
        /// Supplies the current user, role, mandator, company and principal that saves and search
        /// restrictions read on every call.
        /// </summary>
        public IUserContextManager UserContextManager { get; set; }

        /// <summary>
        /// Builds ISearch instances from the meta-searches and executes them into DataTables.
        /// </summary>
        public Searcher Searcher { get; set; }

        public IServiceLevelAgreementDAO ServiceLevelAgreementDAO { get; set; }

        public ICustomAttributeManager CustomAttributeManager { get; set; }

        public ICustomAttributeGroupManager CustomAttributeGroupManager { get; set; }

        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO { get; set; }

        /// <summary>
        /// Receives a history entry for each detected change, creation, deletion, attachment and
        /// responsible assignment.
        /// </summary>
        public IServiceLevelAgreementHistoryEntryManager ServiceLevelAgreementHistoryEntryManager { get; set; }

        /// <summary>
        /// property for Attachment manager IoC
        /// </summary>
        public IAttachmentManager AttachmentManager { get; set; }

        /// <summary>
        /// property for AttachmentHeader manager IoC
        /// </summary>
        public IAttachmentHeaderManager AttachmentHeaderManager { get; set; }

        /// <summary>
        /// Injected but not read by any method of this class.
        /// </summary>
        public IServiceLevelAgreementPositionConfigurationItemManager ServiceLevelAgreementPositionConfigurationItemManager { get; set; }

        /// <summary>
        /// Supplies the reminder status and day count that GetUsersOfExpiringServiceLevelAgreements
        /// hands to the DAO.
        /// </summary>
        public IGlobalSettings GlobalSettings { get; set; }
        #endregion - IoC properties
        # endregion - properties

        public ServiceLevelAgreement GetServiceLevelAgreementById(long _slaId) {
            return ServiceLevelAgreementDAO.LoadById(_slaId);
        }

        /// <summary>
        /// Loads the agreement via the DAO method named for positions by external SLA id; the DAO
        /// decides what happens when no match exists.
        /// </summary>
        public ServiceLevelAgreement GetServiceLevelAgreementByExternalSlaId(string _externalSlaId)
        {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositionsByExternalSlaId(_externalSlaId);
        }

        /// <summary>
        /// Validation runs first, so an invalid agreement throws before the mandator is changed or
        /// anything is saved.
        /// </summary>
        public void SaveServiceLevelAgreement(ServiceLevelAgreement _sla)  { 
            ValidateServiceLevelAgreement(_sla);
            
            // Overwrites any mandator already on the agreement with the current role's mandator.
            Mandator currentMandator = UserContextManager.CurrentUser.currentRole.mandator;
            _sla.Mandator = currentMandator;

            // Persistence must be checked before the DAO save, because after saving a new
            // agreement it would count as persistent and the creation branch would be skipped.
            bool slaIsNotPersistent = !_sla.isPersistent();

            ServiceLevelAgreement oldSla = null;
            // The stored copy is loaded before the save, so each field can be compared with the
            // values that were there previously.
            if (!slaIsNotPersistent) {
                oldSla = ServiceLevelAgreementDAO.LoadById(_sla.Id);
            }
            
            ServiceLevelAgreementDAO.SaveServiceLevelAgreement(_sla);

            // oldSla is non-null only for agreements that were persistent before this call, so
            // exactly one of this block and the creation block below runs.
            if (oldSla != null) {
                if (_sla.SlaStatus != oldSla.SlaStatus) {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnStatusChanged(_sla);
                }
                
                if (!Persistent.AreEqual(_sla.Company, oldSla.Company)) {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnCompanyChanged(_sla);
                }
                
                // Start and end dates are compared by calendar day only, so changing only the time
                // of day writes no history entry.
                if (!IsDateEqual(oldSla.StartDate, _sla.StartDate))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnStartDateChanged(_sla);
                }
                
                if (!IsDateEqual(oldSla.EndDate, _sla.EndDate))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnEndDateChanged(_sla);
                    
                    // A changed end date also clears the expiration-mail flag in the DAO, so a
                    // reminder can be sent again for the new date.
                    ResetExpirationMailSentFlag(_sla);
                }
                
                // string.Equals treats two nulls as equal and null against empty as different, so
                // clearing a null id to "" writes an entry.
                if (!string.Equals(_sla.ExternalSlaId, oldSla.ExternalSlaId))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnExternalIdChanged(_sla);
                }
                
                if (!string.Equals(oldSla.Name, _sla.Name))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnNameChanged(_sla);
                }
                
                if (oldSla.ReminderStatus != _sla.ReminderStatus)
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnReminderStatusChanged(_sla);
                }
                
                if (oldSla.ReminderNumberOfDays != _sla.ReminderNumberOfDays)
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnReminderDaysChanged(_sla);
                }
            }

            // For a new agreement, a created entry is written plus one entry for each field that
            // differs from its default. Company always gets an entry, because validation
            // guarantees it is set; status gets one only when it is not SYSTEMSTANDARD.
            if (slaIsNotPersistent)
            {
                ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaCreated(_sla);

                if (_sla.SlaStatus != ServiceLevelAgreement.SYSTEMSTANDARD)
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnStatusChanged(_sla);
                }
                ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnCompanyChanged(_sla);
                
                // DateTime.MinValue marks an unset date, so a new agreement without a start date
                // gets no start-date entry.
                if (!_sla.StartDate.Equals(DateTime.MinValue))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnStartDateChanged(_sla);
                }
                
                if (!_sla.EndDate.Equals(DateTime.MinValue))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnEndDateChanged(_sla);
                }
                
                // A zero reminder status or day count is treated as unset and writes no entry.
                if(_sla.ReminderStatus != 0){
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnReminderStatusChanged(_sla);
                }
                
                if(_sla.ReminderNumberOfDays != 0){
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnReminderDaysChanged(_sla);
                }
            }
        }

        /// <summary>
        /// A null list skips both the header step and the attribute step, so the agreement is saved
        /// exactly as the overload above saves it.
        /// </summary>
        public void SaveServiceLevelAgreement(ServiceLevelAgreement _sla, IList _customAttributes)  {

            if (_customAttributes != null) {
                // The header is ensured before the agreement is saved, so the saved agreement
                // refers to a stored header.
                EnsureServiceLevelAgreementAttributeHeader(_sla);
            }
            
            SaveServiceLevelAgreement(_sla);

            if (_customAttributes != null) {
                // Attributes are written after the save because they need _sla.Id, which a new
                // agreement only has once it is saved. "Contract" is the owner class, the same one
                // used to find the default attribute group.
                CustomAttributeManager.SetCustomAttributes(_sla.CustomAttributeHeader, _customAttributes, _sla.Id, "Contract");
            }
        }

        public DataTable PerformSearch(ISearch _search) {
            DataTable result = Searcher.Execute(_search);
            return result;
        }

        /// <summary>
        /// Every SLA search starts with the mandator filter and the role-based company restriction,
        /// so callers only add their own criteria on top.
        /// </summary>
        public ISearch CreateSearch() {
            ISearch search = Searcher.CreateSearch(slaMetaSearchQuery);
            CreateDefaultSearchFilter(search);
            return search;
        }

        /// <summary>
        /// Any existing Mandator filter is removed first, so calling this twice on one search
        /// leaves a single mandator filter with the current mandator's id.
        /// </summary>
        public void CreateDefaultSearchFilter(ISearch _search) {
            _search.RemoveFilterByName("Mandator");
            IMetaFilter filter = slaMetaSearchQuery.MetaFilters["Mandator"];
            FilterParameterCollection parameters = filter.CreateBlankParameters();
            parameters["MandatorID"].Value = UserContextManager.CurrentUser.currentRole.mandator.Id;
            _search.AddFilter(filter.Name, parameters);

            AddCompanyDataRestrictiveFilter(_search);
        }

        /// <summary>
        /// Combines company, active-only, optional keyword and optional configuration-item filters,
        /// sorted by start date ascending. An empty id collection adds no CI filter; a null
        /// collection throws in AddSearchCIFilters.
        /// </summary>
        public DataTable GetServiceLevelAgreementsByCompanyAndConfigurationItem(String _keyword, long _companyId, ICollection<long> _configurationItemIds) {
            ISearch search = CreateSearch();
            AddSearchCompanyFilter(slaMetaSearchQuery, search, _companyId);
            AddSearchOnlyActiveFilter(slaMetaSearchQuery, search);
            AddSearchKeyWordFilter(slaMetaSearchQuery, search, _keyword);
            AddSearchCIFilters(slaMetaSearchQuery, search, _configurationItemIds);
            AddDefaultSearchSortCommand(search);

            return PerformSearch(search);
        }

        /// <summary>
        /// Same as the method above without configuration items: company and OnlyActive filters, an
        /// optional keyword, and an ascending start-date sort that replaces any existing sort.
        /// </summary>
        public DataTable GetServiceLevelAgreementsByCompany(String _keyword, long _companyId) {
            ISearch search = CreateSearch();

            AddSearchCompanyFilter(slaMetaSearchQuery, search, _companyId);

            // This OnlyActive filter is added to the search as well as the one
            // AddSearchCompanyFilter just added.
            IMetaFilter filter = slaMetaSearchQuery.MetaFilters["OnlyActive"];
            search.AddFilter(filter.Name, slaMetaSearchQuery);

            if (!string.IsNullOrEmpty(_keyword)) {
                filter = slaMetaSearchQuery.MetaFilters["Keyword"];
                FilterParameterCollection parameters = filter.CreateBlankParameters();
                parameters["Keyword"].Value = _keyword;
                search.AddFilter(filter.Name, parameters);
            }
            
            SortCommand sortCommand = new SortCommand("startDate", System.ComponentModel.ListSortDirection.Ascending);
            search.ClearSortCommands();
            search.AddSortCommand(sortCommand);
            return PerformSearch(search);
        }

        /// <summary>
        /// A principal with Contract.Display.All gets no company filter. With MyCompanyHierarchy,
        /// results are limited to the user's company hierarchy. Every other principal is limited to
        /// the user's own company. A user without a company passes id 0.
        /// </summary>
        private void AddCompanyDataRestrictiveFilter(ISearch _search) {
            IPrincipal principal = UserContextManager.CurrentPrincipal;

            if (!principal.IsInRole("Contract.Display.All")) {
                User user = UserContextManager.CurrentUser;
                long companyId = user.company != null ? user.company.Id : 0;
                if (principal.IsInRole("Contract.Display.MyCompanyHierarchy")) {
                    AddSearchFilterMyCompanyHierarchy(_search, companyId);
                    
                } else if (principal.IsInRole("Contract.Display.MyCompany")) {
                    _search.AddFilterWithParameter("Company", "CompanyID", companyId, slaMetaSearchQuery);
                } else {
                    _search.AddFilterWithParameter("Company", "CompanyID", companyId, slaMetaSearchQuery);
                }
            }
        }

        private void AddSearchFilterMyCompanyHierarchy(ISearch _search, long _companyId) {
            // Removing first keeps a single CompanyHierarchy filter if the restriction is applied
            // again to the same search.
            _search.RemoveFilterByName("CompanyHierarchy");
            IMetaFilter filter = slaMetaSearchQuery.MetaFilters["CompanyHierarchy"];
            FilterParameterCollection parameters = filter.CreateBlankParameters();
            parameters["CompanyID"].Value = _companyId;
            _search.AddFilter(filter.Name, parameters);
        }

        /// <summary>
        /// Returns true when the search finds no row. Because it starts from CreateSearch, only
        /// rows passing the mandator and role-based company filters can count as conflicts. The
        /// agreement's own Id is passed to the filter along with the number being checked.
        /// </summary>
        public bool ValidateThatExternalSlaIdIsUnique(ServiceLevelAgreement _agreement, string _slaNumber) {
            ISearch search = CreateSearch();

            IMetaFilter filter = slaMetaSearchQuery.MetaFilters["SlaExternalIdUnique"];
            FilterParameterCollection parameters = filter.CreateBlankParameters();
            parameters["SlaId"].Value = _agreement.Id;
            parameters["SlaExternalId"].Value = _slaNumber;
            search.AddFilter(filter.Name, parameters);

            DataTable matchingSlas = PerformSearch(search);
            bool result = (matchingSlas == null || matchingSlas.Rows.Count == 0);
            return result;
        }

        /// <summary>
        /// Besides the Company filter, this also adds OnlyActive, taking its parameters from
        /// slaMetaSearchQuery whatever _metaSearch is passed.
        /// </summary>
        public void AddSearchCompanyFilter(IMetaSearch _metaSearch, ISearch _search, long _companyId) {
            IMetaFilter filter = _metaSearch.MetaFilters["Company"];
            FilterParameterCollection parameters = filter.CreateBlankParameters();
            parameters["CompanyID"].Value = _companyId;
            _search.AddFilter(filter.Name, parameters);
            
            filter = _metaSearch.MetaFilters["OnlyActive"];
            _search.AddFilter(filter.Name, slaMetaSearchQuery);
        }

        /// <summary>
        /// The filter is added with the meta-search object itself in place of a parameter
        /// collection, the same way the other OnlyActive additions in this class are written.
        /// </summary>
        public void AddSearchOnlyActiveFilter(IMetaSearch _metaSearch, ISearch _search) {
            IMetaFilter filter = _metaSearch.MetaFilters["OnlyActive"];
            _search.AddFilter(filter.Name, _metaSearch);
        }

        /// <summary>
        /// Takes _configurationItemIds.Count without a null check, so a null collection throws; an
        /// empty one adds no filter.
        /// </summary>
        public void AddSearchCIFilters(IMetaSearch _metaSearch, ISearch _search, ICollection<long> _configurationItemIds) {
            if (_configurationItemIds.Count > 0) {
                IMetaFilter filter = _metaSearch.MetaFilters["ConfigurationItems"];
                FilterParameterCollection parameters = filter.CreateBlankParameters();
                parameters["ConfigurationItemIds"].Value = _configurationItemIds;
                _search.AddFilter(filter.Name, parameters);
            }
        }

        /// <summary>
        /// Null or empty keywords add no filter, so the search is not narrowed.
        /// </summary>
        public void AddSearchKeyWordFilter(IMetaSearch _metaSearch, ISearch _search, String _keyWord) {
            if (!string.IsNullOrEmpty(_keyWord)) {
                IMetaFilter filter = _metaSearch.MetaFilters["Keyword"];
                FilterParameterCollection parameters = filter.CreateBlankParameters();
                parameters["Keyword"].Value = _keyWord;
                _search.AddFilter(filter.Name, parameters);
            }
        }

        /// <summary>
        /// Clears existing sort commands first, so start date ascending is the only ordering.
        /// </summary>
        public void AddDefaultSearchSortCommand(ISearch _search)
        {
            SortCommand sortCommand = new SortCommand("startDate", System.ComponentModel.ListSortDirection.Ascending);
            _search.ClearSortCommands();
            _search.AddSortCommand(sortCommand);          
        }
        
        /// <summary>
        /// Positions of one agreement that pass the ACTIVE status filter, optionally narrowed by
        /// keyword and ordered by boPositionId. Positions soft-deleted through
        /// DeleteServiceLevelAgreementPosition do not appear.
        /// </summary>
        public DataTable GetPositions(ServiceLevelAgreement _sla, string _keyword) {
            ISearch search = CreatePositionSearch();
            search.AddFilterWithParameter("Sla", "SlaID", _sla.Id, slaPositionMetaSearchQuery);
            if (!string.IsNullOrEmpty(_keyword)) {
                search.AddFilterWithParameter("Keyword", "Keyword", _keyword, slaPositionMetaSearchQuery);
            }
            
            SortCommand sortCommand = new SortCommand("boPositionId", System.ComponentModel.ListSortDirection.Ascending);
            search.ClearSortCommands();
            search.AddSortCommand(sortCommand);
            
            return PerformPositionSearch(search);
        }

        /// <summary>
        /// Returns true when no row matches. The search is limited to ACTIVE positions of the given
        /// agreement, so a deleted position or one under another agreement with the same
        /// BoPositionId does not count. The position's own Id is passed to the filter.
        /// </summary>
        public bool ValidateThatSlaPositionBoIdIsUnique(ServiceLevelAgreementPosition _slaPosition, ServiceLevelAgreement _serviceLevelAgreement) {
            ISearch search = CreatePositionSearch();
            search.AddFilterWithParameter("Sla", "SlaID", _serviceLevelAgreement.Id, slaPositionMetaSearchQuery);

            IMetaFilter filter = slaPositionMetaSearchQuery.MetaFilters["BoPositionIdUnique"];
            FilterParameterCollection parameters = filter.CreateBlankParameters();
            parameters["PositionID"].Value = _slaPosition.Id;
            parameters["BoPositionId"].Value = _slaPosition.BoPositionId;
            search.AddFilter(filter.Name, parameters);

            DataTable matchingSlaPositionsWithBoPositionId = PerformPositionSearch(search);
            bool result = (matchingSlaPositionsWithBoPositionId == null || matchingSlaPositionsWithBoPositionId.Rows.Count == 0);
            return result;
        }

        protected DataTable PerformPositionSearch(ISearch _search) {
            DataTable result = Searcher.Execute(_search);
            return result;
        }

        /// <summary>
        /// Every position search starts with the Status filter set to ACTIVE.
        /// </summary>
        protected ISearch CreatePositionSearch() {
            ISearch search = Searcher.CreateSearch(slaPositionMetaSearchQuery);
            CreatePositionDefaultSearchFilter(search);
            return search;
        }

        protected void CreatePositionDefaultSearchFilter(ISearch _search) {
            _search.AddFilterWithParameter("Status", "Status", (int)ServiceLevelAgreementPositionStatus.ACTIVE, slaPositionMetaSearchQuery);
        }

        /// <summary>
        /// A null company returns an empty ArrayList without calling the DAO, so callers can
        /// iterate the result in either case.
        /// </summary>
        public IList GetServiceLevelAgreementPositionsByCiAndCompany(long _ciId, Company _company) {
            IList result;
            if (_company != null) {
                result = ServiceLevelAgreementDAO.GetServiceLevelAgreementPositionsByCiAndCompany(_ciId, _company);
            } else {
                result = new ArrayList();
            }
            return result;
        }

        /// <summary>
        /// Follows the same order as SaveServiceLevelAgreement: validate, set the mandator, check
        /// persistence before saving, load the stored copy, save, then write history. The mandator
        /// is set on the parent agreement object, which this method does not save.
        /// </summary>
        public void SaveServiceLevelAgreementPosition(ServiceLevelAgreementPosition _slaPos) {
            ValidateServiceLevelAgreementPosition(_slaPos);
            
            Mandator currentMandator = UserContextManager.CurrentUser.currentRole.mandator;
            _slaPos.ServiceLevelAgreement.Mandator = currentMandator;

            bool slaPositionIsNotPersistent = !_slaPos.isPersistent();

            ServiceLevelAgreementPosition oldSlaPos = null;
            if (!slaPositionIsNotPersistent)
            {
                oldSlaPos = ServiceLevelAgreementDAO.LoadServiceLevelAgreementPosition(_slaPos.Id);
            }

            ServiceLevelAgreementDAO.SaveServiceLevelAgreementPosition(_slaPos);

            if (oldSlaPos != null)
            {
                if (!string.Equals(_slaPos.PositionName, oldSlaPos.PositionName))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionNameChanged(_slaPos);
                }
                
                // Priority and PriorityGroup are compared with Persistent.AreEqual rather than by
                // reference.
                if (!Persistent.AreEqual(_slaPos.Priority, oldSlaPos.Priority))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionPriorityChanged(_slaPos);
                }
                
                if (!Persistent.AreEqual(_slaPos.PriorityGroup, oldSlaPos.PriorityGroup))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionPriorityGroupChanged(_slaPos);
                }
                
                if (!string.Equals(_slaPos.BoPositionId, oldSlaPos.BoPositionId))
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionBoIdChanged(_slaPos);
                }
            }

            // A new position gets a created entry, plus priority and priority-group entries only
            // when those are non-null.
            if (slaPositionIsNotPersistent)
            {
                ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionCreated(_slaPos);

                if (_slaPos.Priority != null)
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionPriorityChanged(_slaPos);
                }
                
                if (_slaPos.PriorityGroup != null)
                {
                    ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionPriorityGroupChanged(_slaPos);
                }
            }
        }

        /// <summary>
        /// Soft delete: the status is set to DELETED and saved through the normal save path, so
        /// validation and change history still run. The deleted entry is written after the save.
        /// </summary>
        [Transaction]
        public void DeleteServiceLevelAgreementPosition(ServiceLevelAgreementPosition _position)
        {
            _position.Status = ServiceLevelAgreementPositionStatus.DELETED;
            SaveServiceLevelAgreementPosition(_position);
            
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionDeleted(_position);
        }

        public ServiceLevelAgreementPosition GetPositionById(long _slaPosId) {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementPosition(_slaPosId);
        }

        /// <summary>
        /// The external position id is looked up within the given agreement only.
        /// </summary>
        public ServiceLevelAgreementPosition GetPositionByBoId(string _externalPositionId, ServiceLevelAgreement _sla)
        {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositionByBoId(_externalPositionId, _sla.Id);
        }

        public IList GetPositionsByIds(List<long> _slaPosIds) {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositionsByIds(_slaPosIds);
        }

        /// <summary>
        /// Passes null as the configuration-item list, which is where
        /// GetPositionsForConfigurationItems passes its id list.
        /// </summary>
        public IList GetPositionsForCompany(Company _company) {
            IList result = ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositions(_company.Id, null);
            return result;
        }

        public IList GetPositionsForConfigurationItems(Company _company, List<ConfigurationItem> _configurationItems) {
            // The DAO takes ids, so each configuration item is mapped to its Id; an empty item
            // list becomes an empty id list, not null.
            Converter<ConfigurationItem, long> convertCiToCiId = _ci => _ci.Id;
            List<long> idList = _configurationItems.ConvertAll(convertCiToCiId);
            IList result = ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositions(_company.Id, idList);
            return result;
        }

        public IList GetServiceLevelAgreementPositionsPriorToImportDate(ServiceLevelAgreement _sla, DateTime _importDate)
        {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementPositionsPriorToImportDate(_sla.Id, _importDate);
        }
        
        /// <summary>
        /// An agreement without an attachment header gets one on first use. The header is saved
        /// before the agreement, so the agreement refers to a stored header. This goes straight to
        /// the DAO, so validation and field history are skipped.
        /// </summary>
        [Transaction]
        public void AddAttachmentToSla(ServiceLevelAgreement _sla, Attachment _attachment)
        {
            if (_sla.AttachmentHeader == null)
            {
                _sla.AttachmentHeader = new AttachmentHeader();
                AttachmentHeaderManager.Save(_sla.AttachmentHeader);
                ServiceLevelAgreementDAO.SaveServiceLevelAgreement(_sla);
            }

            _attachment.AttachmentHeader = _sla.AttachmentHeader;
            AttachmentManager.SaveAttachment(_attachment);
            
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnAttachmentAdded(_sla, _attachment);
        }

        /// <summary>
        /// Looks up the attachment by id and then uses the overload below.
        /// </summary>
        [Transaction]
        public void RemoveAttachmentFromSla(ServiceLevelAgreement _sla, long _attachmentId)
        {
            Attachment attachment = AttachmentManager.GetAttachmentById(_attachmentId);
            RemoveAttachmentFromSla(_sla, attachment);
        }
        
        /// <summary>
        /// Deletes the attachment and then records its removal against the agreement; the agreement
        /// itself is not saved.
        /// </summary>
        [Transaction]
        public void RemoveAttachmentFromSla(ServiceLevelAgreement _sla, Attachment _attachment)
        {            
            AttachmentManager.DeleteAttachment(_attachment);
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnAttachmentRemoved(_sla, _attachment);
        }
        
        /// <summary>
        /// Every created assignment is paired with a responsible-assigned history entry.
        /// </summary>
        [Transaction]
        public void CreateServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser)
        {
            ServiceLevelAgreementDAO.CreateServiceLevelAgreementUser(_slaUser);
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnResponsibleAssigned(_slaUser);
        }
        
        /// <summary>
        /// Deletes by id and then writes a responsible-unassigned entry.
        /// </summary>
        [Transaction]
        public void DeleteServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser)
        {
            ServiceLevelAgreementDAO.DeleteServiceLevelAgreementUser(_slaUser.Id);
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnResponsibleUnassigned(_slaUser);
        }

        [Transaction]
        public ServiceLevelAgreementUser GetServiceLevelAgreementUserByUserAndSla(long _userId, long _slaId)
        {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementUserByUserAndSla(_userId, _slaId);
        }

        public IList GetServiceLevelAgreementUsersPriorToImportDate(ServiceLevelAgreement _sla, DateTime _importDate)
        {
            return ServiceLevelAgreementDAO.LoadServiceLevelAgreementUsersPriorToImportDate(_sla.Id, _importDate);
        }

        /// <summary>
        /// All users are stamped with one timestamp before saving. Users the DAO then reports as
        /// older than that timestamp are deleted, each with an unassigned history entry and a debug
        /// log line. For example, with stored users A and B and an import of A and C, A is updated,
        /// C is created, and B is what remains to be removed.
        /// </summary>
        [Transaction]
        private void SaveImportedServiceLevelAgreementUsers(List<ServiceLevelAgreementUser> _responsibleList, ServiceLevelAgreement _sla)
        {
            DateTime dateOfImport = DateTimeUtils.SmallDateTimeUtcNow;
            foreach (ServiceLevelAgreementUser responsible in _responsibleList)
            {
                responsible.DateLastImported = dateOfImport;
                SaveServiceLevelAgreementUser(responsible);
            }

            IList slaUsersPriorImport = GetServiceLevelAgreementUsersPriorToImportDate(_sla, dateOfImport);
            if (slaUsersPriorImport != null && slaUsersPriorImport.Count > 0)
            {
                foreach (ServiceLevelAgreementUser slaPosPriorImport in slaUsersPriorImport)
                {
                    DeleteServiceLevelAgreementUser(slaPosPriorImport);
                    log.DebugFormat("Deleted SLA responsible assignment: user-ID: '{0}' for SLA '{1}'.", slaPosPriorImport.User.Id, slaPosPriorImport.ServiceLevelAgreement.Id);
                }
            }
        }

        /// <summary>
        /// Existing users are saved straight through the DAO with no history entry; new ones go
        /// through CreateServiceLevelAgreementUser, which writes an assigned entry.
        /// </summary>
        public void SaveServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser)
        {
            if (_slaUser.isPersistent())
            {
                ServiceLevelAgreementDAO.SaveServiceLevelAgreementUser(_slaUser);
            }
            else
            {
                CreateServiceLevelAgreementUser(_slaUser);
            }
        }

        private void ResetExpirationMailSentFlag(ServiceLevelAgreement _sla)
        {
            ServiceLevelAgreementDAO.ResetExpirationMailSentFlag(_sla.Id);
        }

        /// <summary>
        /// Only year, month and day are compared, so 08:00 and 17:30 on the same day count as
        /// equal, while 23:59 and 00:01 on consecutive days do not.
        /// </summary>
        private bool IsDateEqual(DateTime _oldDate, DateTime _newDate)
        {
            bool result = true;

            if (_oldDate.Year != _newDate.Year)
            {
                result = false;
            }
            if (_oldDate.Month != _newDate.Month)
            {
                result = false;
            }
            if (_oldDate.Day != _newDate.Day)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Creates a header only when none exists and tries to attach the mandator's default
        /// "Contract" attribute group. When no group exists, EmptyResultDataAccessException is
        /// swallowed and the header stays without a group. The header is saved on every call, new
        /// or existing.
        /// </summary>
        private void EnsureServiceLevelAgreementAttributeHeader(ServiceLevelAgreement _sla) {
            if (_sla.CustomAttributeHeader == null) {
                Mandator currentMandator = UserContextManager.CurrentUser.currentRole.mandator;
                _sla.CustomAttributeHeader = new CustomAttributeHeader();
                try {
                    _sla.CustomAttributeHeader.CustomAttributeGroup = CustomAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("Contract", currentMandator);
                } catch (EmptyResultDataAccessException) {
                    // no CAG found... so the SLA might not have any custom attributes
                }
            }
            CustomAttributeHeaderDAO.SaveCustomAttributeHeader(_sla.CustomAttributeHeader);
        }

        /// <summary>
        /// An agreement needs a saved company and a non-empty name; anything else throws
        /// ServiceLevelAgreementInvalidException before any state changes.
        /// </summary>
        private void ValidateServiceLevelAgreement(ServiceLevelAgreement _sla) {
            if (_sla.Company == null || !_sla.Company.isPersistent()) {
                throw new ServiceLevelAgreementInvalidException("The company field can not be empty.");
            }

            if (string.IsNullOrEmpty(_sla.Name)) {
                throw new ServiceLevelAgreementInvalidException("The name field can not be empty.");
            }
        }

        /// <summary>
        /// A position needs a parent agreement that is already saved and a non-empty position name.
        /// </summary>
        private void ValidateServiceLevelAgreementPosition(ServiceLevelAgreementPosition _slaPosition) {
            if (_slaPosition.ServiceLevelAgreement == null || !_slaPosition.ServiceLevelAgreement.isPersistent()) {
                throw new ServiceLevelAgreementInvalidException("The ServiceLevelAgreement field can not be empty.");
            }

            if (string.IsNullOrEmpty(_slaPosition.PositionName)) {
                throw new ServiceLevelAgreementInvalidException("The name field can not be empty.");
            }
        }
        
        /// <summary>
        /// Each user is matched to an existing assignment for this agreement, or gets a new one.
        /// The whole list is then handed to SaveImportedServiceLevelAgreementUsers, which saves it
        /// and removes assignments that were not in this import.
        /// </summary>
        [Transaction]
        public void ImportServiceLevelAgreementUsers(ServiceLevelAgreement _sla, List<User> _responsibleUsers)
        {
            List<ServiceLevelAgreementUser> importedSlaUsers = new List<ServiceLevelAgreementUser>();
            foreach (User user in _responsibleUsers)
            {
                // A fresh instance is created first, so when the lookup throws
                // EmptyResultDataAccessException the loop continues with a new assignment to fill
                // in.
                ServiceLevelAgreementUser slaUser = new ServiceLevelAgreementUser();
                try
                {
                    slaUser = GetServiceLevelAgreementUserByUserAndSla(user.Id, _sla.Id);
                }
                catch (EmptyResultDataAccessException)
                {
                    log.DebugFormat("Could not find ServiceLevelAgreementUser with user-ID = '{0}' and SLA-ID = '{1}'.", user.Id, _sla.Id);
                }
                // Only a non-persistent assignment gets the agreement and user set; a found one
                // keeps its stored references.
                if (!slaUser.isPersistent())
                {
                    slaUser.ServiceLevelAgreement = _sla;
                    slaUser.User = user;
                }
                importedSlaUsers.Add(slaUser);
            }
            SaveImportedServiceLevelAgreementUsers(importedSlaUsers, _sla);
        }

        /// <summary>
        /// Every incoming position is stamped with one timestamp and saved. Positions the DAO
        /// reports as older than that timestamp are then soft-deleted, each with its own history
        /// entries.
        /// </summary>
        [Transaction]
        public void ImportServiceLevelAgreementPositions(ServiceLevelAgreement _sla, List<ServiceLevelAgreementPosition> _slaPositions)
        {
            DateTime dateOfImport = DateTimeUtils.SmallDateTimeUtcNow;
            foreach (ServiceLevelAgreementPosition slaPos in _slaPositions)
            {
                slaPos.DateLastImported = dateOfImport;
                SaveServiceLevelAgreementPosition(slaPos);
            }
            IList slaPosPriorImport = GetServiceLevelAgreementPositionsPriorToImportDate(_sla, dateOfImport);
            if (slaPosPriorImport != null && slaPosPriorImport.Count > 0)
            {
                foreach (ServiceLevelAgreementPosition slaPos in slaPosPriorImport)
                {
                    DeleteServiceLevelAgreementPosition(slaPos);
                }
            }
        }

        /// <summary>
        /// Reads the default reminder status and day count from global settings and lets the DAO
        /// select the matching users.
        /// </summary>
        public IList GetUsersOfExpiringServiceLevelAgreements()
        {
            bool slaReminderActiveStatus = GlobalSettings.SlaMailReminderDefaultStatus;
            int reminderNumberOfDays = GlobalSettings.SlaMailReminderNumberOfDays;

            return ServiceLevelAgreementDAO.LoadUsersOfExpiringServiceLevelAgreements(slaReminderActiveStatus, reminderNumberOfDays);
        }

        /// <summary>
        /// Access is granted when the principal holds any one of the three Contract.Display roles
        /// that AddCompanyDataRestrictiveFilter checks.
        /// </summary>
        public Boolean IsCurrentUserAllowedToAccessSla() {
            IPrincipal principal = UserContextManager.CurrentPrincipal;
            bool accesGranted = principal.IsInRole("Contract.Display.All") || principal.IsInRole("Contract.Display.MyCompany") || principal.IsInRole("Contract.Display.MyCompanyHierarchy");
            return accesGranted;
        }
        
    }
}
