/*
 * Declares company data access: searches, parent and child relation listings, relation validation
 * and storage, company lookup, saving and deletion, duplicate detection, and relation tables for
 * configuration items, contacts and service level agreements. CreateSearch returns an ISearch, and
 * both the filter-adding methods and PerformCompanySearch accept one, so the signatures fit a
 * sequence of creating a search, adding filters and then running it.
 */
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface ICompanyManager {
		ISearch CreateSearch();
		DataTable PerformCompanySearch(
			ISearch _search
			);

		/// <summary>
		/// Two separate booleans select assigned or unassigned entries, so a caller can set either,
		/// both or neither. _keyword and _sortCommand shape the returned rows.
		/// </summary>
		DataTable GetCompanyParents(
			Company _company,
			string _keyword,
			bool _onlyAssigned,
			bool _onlyUnassigned,
			SortCommand _sortCommand
			);

		void AddCompanyParentsFilter(
			Company _company,
			bool _onlyAssigned,
			bool _onlyUnassigned,
			ISearch _search
			);

		DataTable GetCompanyChildes(
			Company _company,
			string _keyword,
			bool _onlyAssigned,
			bool _onlyUnassigned,
			SortCommand _sortCommand
			);

		void AddCompanyChildrenFilter(
			Company _company,
			bool _onlyAssigned,
			bool _onlyUnassigned,
			ISearch _search
			);

		bool ValidateRelation(
			CompanyRelation _companyRelation
			);

		/// <summary>
		/// Saves the relation together with its custom attributes in one call.
		/// </summary>
		void SaveCompanyRelation(CompanyRelation _companyRelation, IList _customAttributes);

		void DeleteCompanyRelation(CompanyRelation _companyRelation);

		CompanyRelation GetCompanyRelationById(
			long _companyRelationId
			);

		Company GetCompanyById(long _companyId);

		Company GetCompanyByExternalCompanyNumber(string _externalCompanyNumber);

		Company GetCompanyByCompanyName(
			string _externalCompanyNumber
			);

		void SaveCompany(Company _company);

		void SaveCompany(Company _company, IList _customAttributes);

		/// <summary>
		/// Two delete overloads accept either the id or the Company object.
		/// </summary>
		void DeleteCompany(long _companyId);

		void DeleteCompany(Company _company);

		/// <summary>
		/// Despite the Is prefix, the result is a typed list of Company objects, not a bool.
		/// </summary>
		IList<Company> IsCompanyDuplicate(
			Company _company
			);

		/// <summary>
		/// Unlike the other relation queries, this one takes a sort field name and a
		/// ListSortDirection instead of a SortCommand.
		/// </summary>
		DataTable GetCompaniesByConfigurationItem(
			string _searchTerm,
			bool _showOnlyAssigned,
			long _configurationItemId,
			string _sortField,
			ListSortDirection _sortDirection
			);

		CompanyRelation GetCompanyRelation(
			Company _company,
			Company _parentCompany
			);

		/// <summary>
		/// The contact and SLA relation queries share one shape: a search term, an assigned flag
		/// and a SortCommand.
		/// </summary>
		DataTable GetCompanyContactRelations(
			Customer _customer,
			string _searchTerm,
			bool _assigned,
			SortCommand _command
			);

		DataTable GetCompanyServiceLevelAgreementRelations(
			ServiceLevelAgreement _agreement,
			string _searchTerm,
			bool _assigned,
			SortCommand _command
			);

		/// <summary>
		/// Returns a list of posted ids.
		/// <param name="_companyIds">List with the company ids.</param>
		/// </summary>
		IList GetCompaniesByIds(List<long> _companyIds);

		/// <summary>
		/// The custom attributes and attribute header go with the new parent relation. The final
		/// flag concerns the company's existing parent relations.
		/// </summary>
		void CreateCompanyParentRelation(Company _company, Company _parentCompany, IList _customAttributes, CustomAttributeHeader _attributeHeader, bool _deleteOldParentRelations);

		/// <summary>
		/// Only the company id is passed; the user being checked is not a parameter.
		/// </summary>
		bool HasCurrentUserRightToSeeCompanyData(long _companyId);
	}
}
