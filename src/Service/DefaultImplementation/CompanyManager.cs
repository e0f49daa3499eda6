/*
 * Runs company searches and maintains companies and their parent/child relations. Searches start
 * from CreateSearch, which uses the injected Searcher and a private clone of the company meta
 * search. The lookup methods add named filters from that clone, and several also add a role-based
 * restriction that limits a user to their own company or company hierarchy, before executing and
 * returning a DataTable. Relation saves are rejected for self-relations, conflicting duplicates
 * and cycles, which are found by walking the stored hierarchy up and down one level per DAO call.
 * Saves write the custom attribute header before the entity and the attribute values after it, and
 * deleting a company only changes its status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Security.Principal;
using log4net;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Service;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CompanyManager : ICompanyManager
    {
        private static readonly ILog log = LogManager.GetLogger( typeof( CompanyManager ) );

        #region properties

        /// <summary>
        /// Creates and executes every search here. The getter is protected, so only this class and
        /// subclasses read it, and it must be injected before any search method runs.
        /// </summary>
        public Searcher Searcher
        {
            protected get;
            set;
        }

        /// <summary>
        /// Supplies the current principal for role checks and the current user whose company bounds
        /// restricted searches.
        /// </summary>
        public IUserContextManager UserContextManager
        {
            get;
            set;
        }

        private ICompanyDAO companyDAO;

        public ICompanyDAO CompanyDAO
        {
            set
            {
                companyDAO = value;
            }
        }

        private ICustomAttributeManager customAttributeManager;

        public ICustomAttributeManager CustomAttributeManager
        {
            set
            {
                this.customAttributeManager = value;
            }
        }

        private IMetaSearch companyMetaSearch;

        public IMetaSearch CompanyMetaSearch
        {
            protected get
            {
                return this.companyMetaSearch;
            }
            set
            {
                // The injected meta search is cloned, so every filter definition used here comes
                // from a private copy; a null value throws here.
                this.companyMetaSearch = value.Clone();
            }
        }

        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;

        protected ICustomAttributeGroupManager customAttributeGroupManager;

        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set
            {
                customAttributeGroupManager = value;
            }
        }

        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set
            {
                customAttributeHeaderDAO = value;
            }
        }

        #endregion properties

        #region performSearch

        public ISearch CreateSearch()
        {
            ISearch lsearch = Searcher.CreateSearch(companyMetaSearch);
            return lsearch;
        }

        /// <summary>
        /// Changes the caller's search in place. The role restriction and a StatusNot filter on
        /// StatusID 1 are added before execution, so companies marked deleted by DeleteCompany are
        /// left out.
        /// </summary>
        public virtual DataTable PerformCompanySearch(ISearch _search)
        {
            AddCompanyDataRestrictiveFilter(_search);
            _search.AddFilterWithParameter("StatusNot", "StatusID", 1, companyMetaSearch);
            DataTable dataTable = Searcher.Execute(_search);
            return dataTable;
        }

        /// <summary>
        /// Direct search method. Usually used to preview data which are directly injected into table.
        /// </summary>
        /// <param name="_search"></param>
        /// <returns></returns>
        protected DataTable PerformCompanyQuickSearch(ISearch _search, string _keyword, SortCommand _sortCommand)
        {
            // Sort commands are cleared and the Keyword filter is removed first, so a reused
            // search keeps no old sort or keyword. An empty sort field or keyword leaves the
            // search unsorted or without a keyword filter. No role restriction is added here;
            // callers add it themselves where they want one.
            _search.ClearSortCommands();
            if (!String.IsNullOrEmpty(_sortCommand.SortField))
            {
                _search.AddSortCommand(_sortCommand);
            }

            _search.RemoveFilterByName("Keyword");
            if (!String.IsNullOrEmpty(_keyword))
            {
                _search.AddFilterWithParameter("Keyword", "Keyword", _keyword, companyMetaSearch);
            }
            _search.AddFilterWithParameter("StatusNot", "StatusID", 1, companyMetaSearch);
            DataTable dataTable = Searcher.Execute(_search);
            return dataTable;
        }

        public DataTable GetCompanyParents(Company _company, string _keyword, bool _onlyAssigned, bool _onlyUnassigned, SortCommand _sortCommand)
        {
            // Builds a fresh search, so the only conditions are the parent-relation filter, role
            // restriction, keyword, sort and status filter.
            ISearch search = CreateSearch();
            AddCompanyParentsFilter(_company, _onlyAssigned, _onlyUnassigned, search);
            DataTable lTable = PerformCompanyQuickSearch(search, _keyword, _sortCommand);
            return lTable;
        }

        public void AddCompanyParentsFilter(Company _company, bool _onlyAssigned, bool _onlyUnassigned, ISearch _search)
        {
            // The two show-only flags are passed through unchecked, so the meta filter decides
            // what both true or both false mean.
            IMetaFilter metaFilter = companyMetaSearch.MetaFilters["CompanyParentRelations"];
            FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
            parameters["CompanyID"].Value = _company.Id;
            parameters["showOnlyAssigned"].Value = _onlyAssigned;
            parameters["showOnlyUnassigned"].Value = _onlyUnassigned;

            _search.AddFilter(metaFilter.Name, parameters);

            // The method is public and can be used on a caller's own search, so it adds the role
            // restriction itself rather than relying on PerformCompanyQuickSearch.
            AddCompanyDataRestrictiveFilter(_search);
        }

        public DataTable GetCompanyChildes(Company _company, string _keyword, bool _onlyAssigned, bool _onlyUnassigned, SortCommand _sortCommand)
        {
            ISearch search = CreateSearch();
            AddCompanyChildrenFilter(_company, _onlyAssigned, _onlyUnassigned, search);
            DataTable lTable = PerformCompanyQuickSearch(search, _keyword, _sortCommand);
            return lTable;
        }

        public void AddCompanyChildrenFilter(Company _company, bool _onlyAssigned, bool _onlyUnassigned, ISearch _search)
        {
            // Same parameters and role restriction as AddCompanyParentsFilter, but built on the
            // CompanyChildRelations meta filter.
            IMetaFilter metaFilter = companyMetaSearch.MetaFilters["CompanyChildRelations"];
            FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
            parameters["CompanyID"].Value = _company.Id;
            parameters["showOnlyAssigned"].Value = _onlyAssigned;
            parameters["showOnlyUnassigned"].Value = _onlyUnassigned;

            _search.AddFilter(metaFilter.Name, parameters);

            AddCompanyDataRestrictiveFilter(_search);
        }
        /// <summary>
        /// Used as helping method.
        /// </summary>
        /// <remarks>
        /// The returned DataTable may never be null. Otherwise the caller not being able to handle
        /// the result properly.
        /// </remarks>
        /// <param name="_customer"></param>
        /// <param name="_searchTerm"></param>
        /// <returns></returns>
        public DataTable GetCompanyContactRelations(Customer _customer, string _searchTerm, bool _assigned, SortCommand _command)
        {
            ISearch search = CreateSearch();
            // The role filter is added here, as in the parent and child lookups. A customer
            // without a company passes 0.
            AddCompanySingleRelationFilter(search, _customer.company, _assigned);
            AddCompanyDataRestrictiveFilter(search);
            DataTable assigned = PerformCompanyQuickSearch(search, _searchTerm, _command);

            return assigned;
        }

        /// <summary>
        /// Returns a company list that contains a relation to a certain configuration item.
        /// </summary>
        /// <param name="_searchTerm"></param>
        /// <param name="_showOnlyAssigned"></param>
        /// <param name="_configurationItemId"></param>
        /// <param name="_sortField"></param>
        /// <param name="_sortDirection"></param>
        /// <returns></returns>
        public DataTable GetCompaniesByConfigurationItem(string _searchTerm, bool _showOnlyAssigned, long _configurationItemId, string _sortField, ListSortDirection _sortDirection)
        {
            // Create search
            ISearch search = CreateSearch();

            // The sort command is built from the raw field and direction; an empty field means
            // PerformCompanyQuickSearch adds no sort.
            SortCommand sCommand = new SortCommand(_sortField, _sortDirection);

            // Add filters
            IMetaFilter lFilter = this.companyMetaSearch.MetaFilters["CompanyConfigurationItem"];
            FilterParameterCollection lFilterParameters = lFilter.CreateBlankParameters();

            // Set parameters
            lFilterParameters["companyConfigurationItem"].Value = _configurationItemId;
            lFilterParameters["showOnlyAssigned"].Value = _showOnlyAssigned;
            
            // Only the configuration item filter is added here, with no role restriction. The rows
            // depend on that filter, the keyword and the status filter alone.
            search.AddFilter(lFilter.Name, lFilterParameters);

            DataTable allData = this.PerformCompanyQuickSearch(search, _searchTerm, sCommand);
            return allData;
        }

        public DataTable GetCompanyServiceLevelAgreementRelations(ServiceLevelAgreement _agreement, string _searchTerm, bool _assigned, SortCommand _command)
        {
            ISearch search = CreateSearch();
            // An agreement without a company passes relation id 0. As in the configuration item
            // lookup, no role restriction is added.
            AddCompanySingleRelationFilter(search, _agreement.Company, _assigned);
            DataTable allData = PerformCompanyQuickSearch(search, _searchTerm, _command);

            return allData;
        }

        protected void AddCompanySingleRelationFilter(ISearch _search, Company _company, bool _assigned)
        {
            IMetaFilter metaFilter = companyMetaSearch.MetaFilters["CompanySingleRelation"];
            FilterParameterCollection lFilterParameters = metaFilter.CreateBlankParameters();
            // A null company is passed as id 0, so the filter always receives a number.
            lFilterParameters["RelationCompanyID"].Value = (_company != null ? _company.Id : 0);
            lFilterParameters["showOnlyAssigned"].Value = _assigned;
            _search.AddFilter("CompanySingleRelation", lFilterParameters);
        }

        protected void AddCompanyDataRestrictiveFilter(ISearch _search)
        {
            // Roles are checked in order. Customer.Display.All adds nothing; otherwise
            // MyCompanyHierarchy takes precedence over MyCompany, and a user with neither role is
            // treated like MyCompany. For example, a user holding both the hierarchy and
            // own-company roles gets only the hierarchy filter.
            IPrincipal lPrincipal = this.UserContextManager.CurrentPrincipal;

            if (!lPrincipal.IsInRole( "Customer.Display.All" ))
            {
                if (lPrincipal.IsInRole( "Customer.Display.MyCompanyHierarchy" ))
                {
                    BuildSearchMyCompanyHierarchy( _search );
                }
                else if (lPrincipal.IsInRole( "Customer.Display.MyCompany" ))
                {
                    BuildSearchFindOnlyHisCompany( _search );
                }
                else
                {
                    BuildSearchFindOnlyHisCompany( _search );
                }
            }            
        }

        private void BuildSearchFindOnlyHisCompany(ISearch _search)
        {
            // Restricts results through the Company filter to the user's own company; a user
            // without a company gets CompanyId 0.
            User lUser = this.UserContextManager.CurrentUser;

            IMetaFilter lRestrictFilter = this.companyMetaSearch.MetaFilters["Company"];
            FilterParameterCollection lFilterParameters = lRestrictFilter.CreateBlankParameters();

            lFilterParameters["CompanyId"].Value = (lUser.company != null ? lUser.company.Id : 0);
            _search.AddFilter(lRestrictFilter.Name, lFilterParameters);
        }

        private void BuildSearchMyCompanyHierarchy(ISearch _search)
        {
            User lUser = this.UserContextManager.CurrentUser;

            // Any earlier hierarchy filter is removed first, so calling the restriction twice on
            // one search leaves a single MyCompanyHierarchy filter.
            _search.RemoveFilterByName("MyCompanyHierarchy");

            IMetaFilter lRestrictFilter = this.companyMetaSearch.MetaFilters["MyCompanyHierarchy"];
            FilterParameterCollection lFilterParameters = lRestrictFilter.CreateBlankParameters();

            lFilterParameters[ "CompanyID" ].Value = (lUser.company != null ? lUser.company.Id : 0);
            _search.AddFilter(lRestrictFilter.Name, lFilterParameters);
        }

        /// <summary>
        /// Answers by running a search with the Company filter for the requested id plus the
        /// current user's restriction, and returns true when at least one row comes back. No
        /// StatusNot filter is added, so a company with StatusID 1 can still match. For a
        /// Customer.Display.All user only the id filter applies.
        /// </summary>
        public virtual bool HasCurrentUserRightToSeeCompanyData(long _companyId)
        {
            ISearch search = CreateSearch();

            IMetaFilter metaFilter = companyMetaSearch.MetaFilters["Company"];
            FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
            parameters["CompanyId"].Value = _companyId;
            search.AddFilter(metaFilter.Name, parameters);

            AddCompanyDataRestrictiveFilter(search);

            DataTable lResultTable = Searcher.Execute(search);

            if (lResultTable != null && lResultTable.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion performSearch

        #region company hierarchy
        /// <summary>
        /// Checks company relations for existing loops and duplicate company hierarchies.
        /// </summary>
        /// <param name="_companyRelation"></param>
        /// <returns>True, if the CompanyRelation is valid, otherwise false.</returns>
        public bool ValidateRelation(CompanyRelation _companyRelation)
        {
            // ParentCompany and ChildCompany must both be set; their Ids drive every check below.
            long lParentId = _companyRelation.ParentCompany.Id;
            long lChildId = _companyRelation.ChildCompany.Id;
            log.DebugFormat("ValidateRelation for Company Parent {0} and Company Child {1}.",lParentId, lChildId);

            // Check for self relation, company cant by child of itself.
            if (lParentId.Equals( lChildId ))
            {
                log.DebugFormat("CompanyRelation is invalid, cause Company {0} is self relating.", lParentId);
                return false;
            }
            CompanyRelation lExistingCompanyRelation;
            // Try to load existing CompanyRelation without CustomAttributes
            try
            {
                // The DAO signals a missing relation with EmptyResultDataAccessException, which is
                // mapped to null here.
                lExistingCompanyRelation = this.companyDAO.LoadCompanyRelationByParentAndChild(_companyRelation.ParentCompany.Id, _companyRelation.ChildCompany.Id);
            }
            catch(Spring.Dao.EmptyResultDataAccessException)
            {
                lExistingCompanyRelation = null;
                log.Debug("Their is no existing CompanyRelation that could be loaded.");
            }

            // An existing row for the same pair is accepted only when Equals reports it equal to
            // the relation being validated. Re-saving a stored relation therefore passes, while a
            // second relation for the same two companies fails.
            if (lExistingCompanyRelation != null && !lExistingCompanyRelation.Equals( _companyRelation ))
            {
                log.Debug("CompanyRelation is invalid, cause their is already an existing relation with the same Companies.");
                return false;
            }

            // Validate parent hierarchy
            if (!ValidateParentRelations( new List<long>()  {lParentId}, lChildId, 0))
            {
                return false;
            }

            // Validate child hierarchy
            if (!ValidateChildRelations( new List<long>() { lChildId }, lParentId, 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method iterative checks the company parent hierarchy for validation of company relation.
        /// Company as child relation edit is restricted, cause old company relations must remain visible.
        /// Thats why this method is mainly called like this:
        ///     validateParentRelations List of new parent id, new childId, 0)
        /// </summary>
        /// <param name="_parentIds">List of parents got at last step from database</param>
        /// <param name="_childId">The Id of the suggested company child</param>
        /// <param name="_hierarchyLevel">Iteration level / hierarchy level for debug purposes</param>
        /// <returns>True, if relation from _newParent to _newChild is valid</returns>
        protected bool ValidateParentRelations(List<Int64> _parentIds, Int64 _childId, int _hierarchyLevel)
        {
            // Loads the parents of all ids in the list at once, compares them with the proposed
            // child, then recurses on those parents one level per call until a level has none.
            // Example: A is parent of B and B is parent of C. Proposing C as parent of A starts
            // with {C}, finds {B}, then {A}, which equals the child, so the relation is rejected.
            // _hierarchyLevel only feeds the log.
            List<Int64> lParentIds = this.companyDAO.LoadParentIds( _parentIds );

            if ( lParentIds.Count == 0 ) return true;

            foreach ( long lParentId in lParentIds )
            {
                // company relation is invalid if the child is already in the parent hierarchy
                if ( lParentId == _childId )
                {
                    log.DebugFormat("CompanyRelation is invalid, cause Company {0} is in ParentHierarchy at Level {1}.", _childId, _hierarchyLevel);
                    return false;
                }
            }

            return ValidateParentRelations(lParentIds, _childId, _hierarchyLevel += 1);      
        }

        /// <summary>
        /// This method iterative checks the company child hierarchy for validation of company relation.
        /// Company as child relation edit is restricted, cause old company relations must remain visible.
        /// Thats why this method is mainly called like this:
        ///     validateChildRelations List of new child id, new parentId, 0)
        /// </summary>
        /// <param name="_childIds">List of children got at last step from database</param>
        /// <param name="_parentId">The Id of the suggested company parent</param>
        /// <param name="_hierarchyLevel">Iteration level / hierarchy level for debug purposes</param>
        /// <returns>True, if relation from _newParent to _newChild is valid</returns>
        protected bool ValidateChildRelations(List<Int64> _childIds, Int64 _parentId, int _hierarchyLevel)
        {
            // Same walk in the other direction: starting from the proposed child, descendants are
            // loaded level by level and compared with the proposed parent. In the A, B, C example,
            // starting with {A} finds {B}, then {C}, which equals the proposed parent, so this
            // walk rejects the same relation.
            List<Int64> lChildIds = this.companyDAO.LoadChildIds(_childIds);

            if (lChildIds.Count == 0) return true;

            foreach (long lChildId in lChildIds)
            {
                // If the parent is already part of the child hierarchy, company relation is invalid
                if (lChildId == _parentId)
                {
                    log.DebugFormat("CompanyRelation is invalid, cause Company {0} is in ChildHierarchy at Level {1}.", _parentId, _hierarchyLevel);
                    return false;
                }
            }

            return ValidateChildRelations(lChildIds, _parentId, _hierarchyLevel += 1);
        }

        /// <summary>
        /// Marked for a Spring transaction, so the header, relation and attribute writes commit or
        /// roll back together when called through the transaction proxy.
        /// </summary>
        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void SaveCompanyRelation(CompanyRelation _companyRelation, System.Collections.IList _customAttributes)
        {
            bool valid = this.ValidateRelation(_companyRelation);
            // Validation throws before anything is written, so an invalid relation leaves no
            // header or row behind.
            if (!valid) throw new ArgumentException(string.Format("CompanyRelation is invalid due to hierarchy concept, ParentCompany {0} ChildCompany {1}. Please check the company hierarchy.", _companyRelation.ParentCompany.Id, _companyRelation.ChildCompany.Id));

            if (_customAttributes != null)
            {
                // Order is header, relation, attributes. SetCustomAttributes needs the header and
                // the relation's Id, so it must follow the relation save.
                EnsureCompanyRelationAttributeHeader(_companyRelation);
            }

            SaveCompanyRelation(_companyRelation);

            if ( _customAttributes != null )
            {
                this.customAttributeManager.SetCustomAttributes( _companyRelation.CustomAttributeHeader, _customAttributes, _companyRelation.Id, "CompanyRelation");
            }
        }

        protected void SaveCompanyRelation(CompanyRelation _companyRelation)
        {
            this.companyDAO.SaveCompanyRelation(_companyRelation);
        }

        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void DeleteCompanyRelation(CompanyRelation _companyRelation)
        {
            // The relation is deleted before its attribute header; relations without a header skip
            // the second step.
            this.companyDAO.DeleteCompanyRelation(_companyRelation);
            if ( _companyRelation.CustomAttributeHeader != null )
            {
                this.customAttributeManager.DeleteCustomAttributesAndHeader( _companyRelation.CustomAttributeHeader );
            }

        }

        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void DeleteParentCompanyRelations(Company _company)
        {
            // Loads only relations where the company is the child, that is, its links to parents;
            // links to its own children stay.
            System.Collections.IList lCompanyRelations = this.companyDAO.LoadCompanyRelationByChild( _company.Id );
            foreach ( CompanyRelation lCompanyRelation in lCompanyRelations )
            {
                DeleteCompanyRelation( lCompanyRelation );
            }
        }

        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void CreateCompanyParentRelation(Company _company, Company _parentCompany, System.Collections.IList _customAttributes, CustomAttributeHeader _attributeHeader, bool _deleteOldParentRelations )
        {
            // Starts as a new, non-persistent relation and is replaced only when the lookup finds
            // a stored one.
            CompanyRelation lCompanyRelation = new CompanyRelation();

            // With true, the company loses all existing parents before the new link is saved; with
            // false, the new parent is added next to them.
            if (_deleteOldParentRelations)
            {
                DeleteParentCompanyRelations(_company);
            }
            
            try
            {
                lCompanyRelation = GetCompanyRelation(_company, _parentCompany);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                log.DebugFormat("No company relation for '{0}' with it's parent '{1}' found.", _company.ExternalCompanyNumber, _parentCompany.ExternalCompanyNumber);
            }

            // Parent and child are set only on a new relation; a loaded one already links this
            // pair.
            if (!lCompanyRelation.isPersistent())
            {
                lCompanyRelation.ParentCompany = _parentCompany;
                lCompanyRelation.ChildCompany = _company;
            }
            // The header is overwritten in both cases, even with null, before SaveCompanyRelation
            // validates and stores the relation.
            lCompanyRelation.CustomAttributeHeader = _attributeHeader;
            SaveCompanyRelation(lCompanyRelation, _customAttributes);
        }

        public CompanyRelation GetCompanyRelation(Company _company, Company _parentCompany)
        {
            // The DAO takes the parent id first and the child id second, the reverse of this
            // method's parameter order.
            CompanyRelation lCompanyRelation = this.companyDAO.LoadCompanyRelationByParentAndChild( _parentCompany.Id, _company.Id );
            return lCompanyRelation;
        }

        /// <summary>
        /// Ensures that this company relation has at least an empty customattribute
        /// </summary>
        /// <param name="_companyRelation"></param>
        private void EnsureCompanyRelationAttributeHeader(CompanyRelation _companyRelation)
        {
            // An existing header is kept. A new one gets the default attribute group for
            // CompanyRelation when there is one, and stays without a group when the lookup finds
            // none.
            if (_companyRelation.CustomAttributeHeader == null)
            {
                _companyRelation.CustomAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _companyRelation.CustomAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("CompanyRelation", null);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                }
            }

            // The header is saved in either case, so it is stored before the relation and its
            // attributes refer to it.
            this.customAttributeHeaderDAO.SaveCustomAttributeHeader(_companyRelation.CustomAttributeHeader);
        }

        #endregion company hierarchy

        public CompanyRelation GetCompanyRelationById(long _companyRelationId)
        {
            CompanyRelation lCompanyRelation = this.companyDAO.LoadCompanyRelationById(_companyRelationId);

            return lCompanyRelation;
        }

        public Company GetCompanyById(Int64 _companyId)
        {
            Company lCompany = this.companyDAO.LoadById(_companyId);
            return lCompany;
        }

        public System.Collections.IList GetCompaniesByIds(System.Collections.Generic.List<Int64> _companyIds)
        {
            System.Collections.IList lCompanies = this.companyDAO.LoadByIds( _companyIds );
            return lCompanies;
        }

        public Company GetCompanyByExternalCompanyNumber(string _externalCompanyNumber)
        {
            Company lCompany = this.companyDAO.LoadByExternalCompanyNumber( _externalCompanyNumber );
            return lCompany;
        }

        public Company GetCompanyByCompanyName(string _companyName)
        {
            Company lCompany = this.companyDAO.LoadByCompanyName( _companyName );
            return lCompany;
        }

        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void SaveCompany(Company _company, System.Collections.IList _customAttributes)
        {
            if (_customAttributes != null)
            {
                // Same order as for relations: the header is ensured and saved first, then the
                // company, then the attribute values keyed by the company's Id.
                EnsureCompanyAttributeHeader(_company);
            }

            SaveCompany(_company);

            if (_customAttributes != null)
            {
                this.customAttributeManager.SetCustomAttributes(_company.CustomAttributeHeader, _customAttributes, _company.Id, "Company");
            }
        }

        [Spring.Transaction.Interceptor.TransactionAttribute]
        public void SaveCompany(Company _company)
        {
            // Timestamps are UTC. DateCreated is set only on the first save, to the same instant
            // as DateLastChanged, and later saves keep it.
            _company.DateLastChanged = DateTime.UtcNow;
            _company.DateCreated = _company.isPersistent() ? _company.DateCreated : _company.DateLastChanged;

            // Create Search Format Phone Numbers
            _company.SearchPhone = PhoneNumberUtils.CreateSearchPhoneString( _company.Phone );
            _company.SearchFax = PhoneNumberUtils.CreateSearchPhoneString( _company.Fax );

            this.companyDAO.SaveCompany(_company);
        }

        /// <summary>
        /// Ensures that this company has at least an empty customattribute
        /// </summary>
        /// <param name="_company"></param>
        private void EnsureCompanyAttributeHeader(Company _company)
        {
            if (_company.CustomAttributeHeader == null)
            {
                _company.CustomAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _company.CustomAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("Company", null);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                }
            }

            this.customAttributeHeaderDAO.SaveCustomAttributeHeader(_company.CustomAttributeHeader);
        }

        public void DeleteCompany( long _companyId )
        {
            // Soft delete: the row stays, and its status is set to 1 with a UTC change time. That
            // is the value the StatusNot filter in the searches excludes.
            this.companyDAO.UpdateCompanyStatus( _companyId, 1, DateTime.UtcNow );
        }

        public void DeleteCompany( Company _company )
        {
            DeleteCompany( _company.Id );
        }

        /// <summary>
        /// Matches on name only. If the lookup returns null, the list is empty.
        /// </summary>
        public IList<Company> IsCompanyDuplicate(Company _company)
        {
            // At most one company is returned. Because only the name is compared, a saved company
            // checked against itself finds itself.
            List<Company> companies = new List<Company>();
            Company company = GetCompanyByCompanyName(_company.CompanyName);
            if (company != null)
            {
                companies.Add(company);
            }
            
            return companies;
        }
    }
}
