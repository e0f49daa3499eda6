using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Service for service level agreements, their users, positions, attachments and search.
    /// </summary>
    public interface IServiceLevelAgreementManager
    {
        /// <summary>
        /// Returns the SLA with the specified ID.
        /// </summary>
        ServiceLevelAgreement GetServiceLevelAgreementById(long _slaId);

        /// <summary>
        /// Returns the SLA with the specified external SLA ID.
        /// </summary>
        ServiceLevelAgreement GetServiceLevelAgreementByExternalSlaId(string _externalSlaId);

        /// <summary>
        /// Saves the given service level agreements.
        /// </summary>
        void SaveServiceLevelAgreement(ServiceLevelAgreement _sla);

        /// <summary>
        /// Saves the given service level agreements.
        /// </summary>
        void SaveServiceLevelAgreement(ServiceLevelAgreement _sla, IList _customAttributes);

        /// <summary>
        /// Executes the ServiceLevelAgreement search for the given search parameters
        /// and saves the returned search results.
        /// </summary>
        DataTable PerformSearch(ISearch _search);

        /// <summary>
        /// Creates a new search object.
        /// </summary>
        ISearch CreateSearch();

        /// <summary>
        /// Applies standard search filters and adds them to the given search object.
        /// </summary>
        void CreateDefaultSearchFilter(ISearch _search);

        /// <summary>
        /// Relevant SLAs by Company, Configurationitems and SupportCase.
        /// </summary>
        DataTable GetServiceLevelAgreementsByCompanyAndConfigurationItem(string _keyword, long _companyId,
                                                                         ICollection<long> _configurationItemIds);

        /// <summary>
        /// Relevant SLAs for a company
        /// </summary>
        DataTable GetServiceLevelAgreementsByCompany(string _keyword, long _companyId);

        /// <summary>
        /// Checks if the given SLA number is unique.
        /// </summary>
        bool ValidateThatExternalSlaIdIsUnique(ServiceLevelAgreement _agreement, string _slaNumber);

        /// <summary>
        /// Returns all SLA positions for sla.
        /// </summary>
        DataTable GetPositions(ServiceLevelAgreement _sla, string _keyword);

        /// <summary>
        /// Adds the given attachment to the given SLA.
        /// </summary>
        void AddAttachmentToSla(ServiceLevelAgreement _sla, Attachment _attachment);

        /// <summary>
        /// Removes the attachment with the given ID from the given SLA.
        /// </summary>
        void RemoveAttachmentFromSla(ServiceLevelAgreement _sla, long _attachmentId);

        /// <summary>
        /// Removes the given attachment from the given SLA.
        /// </summary>
        void RemoveAttachmentFromSla(ServiceLevelAgreement _sla, Attachment _attachment);

        /// <summary>
        /// Saves ServiceLevelAgreementUser
        /// </summary>
        void SaveServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser);

        /// <summary>
        /// Save and create the ServiceLevelAgreementUser
        /// </summary>
        void CreateServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser);

        /// <summary>
        /// Removes the given SLA user.
        /// </summary>
        void DeleteServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser);

        /// <summary>
        /// Loads the SLA user of the given SLA that has the given user ID.
        /// </summary>
        ServiceLevelAgreementUser GetServiceLevelAgreementUserByUserAndSla(long _userId, long _slaId);

        /// <summary>
        /// Returns the SLA users that were active at the time of given the import date.
        /// </summary>
        IList GetServiceLevelAgreementUsersPriorToImportDate(ServiceLevelAgreement _sla, DateTime _importDate);

        /// <summary>
        /// Saves the given SLA position.
        /// </summary>
        void SaveServiceLevelAgreementPosition(ServiceLevelAgreementPosition _slaPos);

        /// <summary>
        /// Returns the SLA position with the given ID.
        /// </summary>
        ServiceLevelAgreementPosition GetPositionById(long _slaPosId);

        /// <summary>
        /// Returns the SLA position of the given SLA that has the given external position ID.
        /// </summary>
        ServiceLevelAgreementPosition GetPositionByBoId(string _externalPositionId, ServiceLevelAgreement _sla);

        /// <summary>
        /// Returns all SLA positions with the given IDs.
        /// </summary>
        IList GetPositionsByIds(List<long> _slaPosIds);

        /// <summary>
        /// Find all the ServiceLevelAgreementPositions for the given Customer.
        /// </summary>
        /// <param name="_company">The customer/company</param>
        IList GetPositionsForCompany(Company _company);

        /// <summary>
        /// Returns all the ServiceLevelAgreementPositions 
        /// for a given Customer and a list of ConfigurationItems.
        /// </summary>
        IList GetPositionsForConfigurationItems(Company _company, List<ConfigurationItem> _configurationItems);

        /// <summary>
        /// Removes the given SLA position from the database.
        /// </summary>
        void DeleteServiceLevelAgreementPosition(ServiceLevelAgreementPosition _position);

        /// <summary>
        /// Checks if the given BoId (from the SLA position) is unique.
        /// </summary>
        bool ValidateThatSlaPositionBoIdIsUnique(ServiceLevelAgreementPosition _slaPosition, ServiceLevelAgreement _serviceLevelAgreement);

        /// <summary>
        /// Returns all service level agreement positions for the given company and the given CI.
        /// </summary>
        IList GetServiceLevelAgreementPositionsByCiAndCompany(long _ciId, Company _company);

        /// <summary>
        /// Imports all SLA users for the given SLA from the given list.
        /// </summary>
        void ImportServiceLevelAgreementUsers(ServiceLevelAgreement _sla, List<User> _responsibleUsers);

        /// <summary>
        /// Imports all SLA positions for the given SLA from the given list.
        /// </summary>
        void ImportServiceLevelAgreementPositions(ServiceLevelAgreement _sla, List<ServiceLevelAgreementPosition> _slaPositions);

        /// <summary>
        /// Returns all users that should be informed about expiring SLAs.
        /// </summary>
        IList GetUsersOfExpiringServiceLevelAgreements();

        /// <summary>
        /// Helpers that add single filters to a search; the meta search describes the searchable
        /// columns and the search receives the filter.
        /// </summary>
        void AddSearchCompanyFilter(IMetaSearch _metaSearch, ISearch _search, long _companyId);
        void AddSearchOnlyActiveFilter(IMetaSearch _metaSearch, ISearch _search);
        /// <summary>
        /// The CI filter takes a collection of IDs; an empty collection gives no CI restriction to
        /// match against.
        /// </summary>
        void AddSearchCIFilters(IMetaSearch _metaSearch, ISearch _search, ICollection<long> _configurationItemIds);
        void AddSearchKeyWordFilter(IMetaSearch _metaSearch, ISearch _search, string _keyWord);
        /// <summary>
        /// Sorting is added separately from filtering, so callers building a custom search must
        /// call this to get the default order.
        /// </summary>
        void AddDefaultSearchSortCommand(ISearch _search);
		/// <summary>
		/// Checks the current user only; no user is passed in.
		/// </summary>
		bool IsCurrentUserAllowedToAccessSla();
    }
}
