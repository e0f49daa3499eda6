/*
 * Declares configuration item (CI) access for the service layer. It covers lookups by id, string
 * id, name or related object, tree and top-level queries, searching, autocomplete and service
 * report views, saving and deletion, parent/child relation management, and export. Methods
 * returning IList or typed lists hand back objects, while the many DataTable methods return rows,
 * usually with a sort column and order or a SortCommand.
 */
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface IConfigurationItemManager {
		ConfigurationItem GetConfigurationItemById(
			long _id
			);

		/// <summary>
		/// Looks up by a string id, separate from the numeric id used by GetConfigurationItemById.
		/// </summary>
		ConfigurationItem GetConfigurationItemByBoId(
			string _boId
			);

		/// <summary>
		/// Takes an untyped IList of ids, so the element type is not checked at compile time.
		/// </summary>
		IList GetConfigurationItemsByIds(
			IList _ids
			);

		IList GetConfigurationItemsByName(
			string _configurationItemName
			);

		/// <summary>
		/// Two overloads accept either the Case object or only its id.
		/// </summary>
		IList GetConfigurationItemsOfCase(
			Case _case
			);

		IList GetConfigurationItemsOfCase(long _caseId);

		IList GetConfigurationItemsOfKnowledgeBaseArticle(
			KnowledgeBaseArticle _kba
			);

		IList GetAllTopLevelConfigurationItems();

		/// <summary>
		/// The relation tree is requested per mandator id.
		/// </summary>
		DataTable GetConfigurationItemRelationsForTree(
			long _mandatorId
			);

		ISearch CreateSearch();

		/// <summary>
		/// Fills an ISearch obtained from CreateSearch before it is passed to PerformCISearch.
		/// </summary>
		void CreateDefaultSearchFilter(
			ISearch _search
			);

		DataTable PerformCISearch(
			ISearch _search
			);

		/// <summary>
		/// Checks by CI id only; the user is not a parameter.
		/// </summary>
		bool CheckIfCurrentUserHasRightToAccessConfigurationItem(long _ciId);

		DataTable GetConfigurationItemsOfCompany(Company _company, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand);

		DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand);

		DataTable GetConfigurationItemsOfUser(long _userId, string _keyword, bool _showOnlyAssigned, SortCommand _sortCommand);

		/// <summary>
		/// Two overloads take either a list of CIs or a single CI.
		/// </summary>
		IList GetTopLevelConfigurationItems(
			IList _configurationItems
			);

		IList GetTopLevelConfigurationItems(ConfigurationItem _configurationItem);

		IList<ConfigurationItemServiceReportViewSimple> GetConfigurationItemsForAutoComplete(string _customAttributeGroupBoId);

		/// <summary>
		/// Adds a search text and a numeric count to the group-only overload above.
		/// </summary>
		IList<ConfigurationItemServiceReportViewSimple> GetConfigurationItemsForAutoComplete(string _searchString, int _count, string _customAttributeGroupBoId);

		/// <summary>
		/// _supportCaseId names the case whose assigned CIs are left out, and _onlyCustomerCis
		/// narrows the candidates further.
		/// </summary>
		IList<ConfigurationItemServiceReportViewSimple> GetSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs(
			string _searchString,
			int _count,
			long _supportCaseId,
			bool _onlyCustomerCis
			);

		IList<ConfigurationItemServiceReportView> GetConfigurationItemServiceReportViews(
			string _customAttributeGroupBoId);

		ConfigurationItemServiceReportView GetConfigurationItemServiceReportView(string _boId, string _customAttributeGroupBoId);

		void SaveConfigurationItem(
			ConfigurationItem _configurationItem
			);

		void SaveConfigurationItemAndCustomAttributes(ConfigurationItem _configurationItem, IList _customAttributes);

		/// <summary>
		/// Lets callers test a business id before calling SaveConfigurationItem.
		/// </summary>
		bool IsConfigurationItemBoIdUnique(
			string _configurationItemBoId
			);

		void DeleteConfigurationItem(ConfigurationItem _currentItem);

		/// <summary>
		/// Differs from DeleteConfigurationItem only in what the name says about the CI's support
		/// category relation.
		/// </summary>
		void DeleteConfigurationItemWithoutDeletingRelationBetweenConfigurationItemAndSupportCategory(ConfigurationItem _currentItem);

		DataTable FindConfigurationItems(
			ConfigurationItemSearchParams _searchParams
			);

		DataTable FindConfigurationItemParentRelations(
			ConfigurationItem _configurationItem,
			string _sortColumn,
			string _sortOrder
			);

		/// <summary>
		/// Three overloads: by CI object, by CI id, and by id plus an ArrayList of ids.
		/// </summary>
		DataTable FindConfigurationItemChildRelations(ConfigurationItem _configurationItem, string _sortColumn, string _sortOrder);
		DataTable FindConfigurationItemChildRelations(long _configurationItemID, string _sortColumn, string _sortOrder);
		DataTable FindConfigurationItemChildRelations(long _configurationItemId, string _sortColumn, string _sortOrder, ArrayList _iDList);

		/// <summary>
		/// Relation type and inheritance type are plain ints rather than enums, so the compiler
		/// does not restrict their values.
		/// </summary>
		void CreateConfigurationItemRelation(
			ConfigurationItem _configurationItem,
			ConfigurationItem _configurationItemToRelate,
			int _relationType,
			int _relationInheritanceType
			);

		/// <summary>
		/// Works on CI ids rather than CI objects.
		/// </summary>
		bool AreConfigurationItemsRelated(
			long _currentCI,
			long _selectedCI
			);

		/// <summary>
		/// Removal takes parent id first, then child id, whereas CreateConfigurationItemRelation
		/// takes CI objects.
		/// </summary>
		void RemoveConfigurationItemRelation(
			long _parentConfigurationItemID,
			long _childConfigurationItemID
			);

		DataTable GetConfigurationItemsWithServiceCall(
			ConfigurationItemSearchParams _searchParams,
			long _serviceCallId
			);

		DataTable GetAssignedConfigurationItemsForCase(
			long _caseId,
			string _sortColumn,
			string _sortOrder
			);

		/// <summary>
		/// Overload without sort arguments.
		/// </summary>
		DataTable GetAssignedConfigurationItemsForCase(long _caseId);

		DataTable GetConfigurationItemsOfCase(long _caseId, string _sortColumn, string _sortOrder);

		/// <summary>
		/// Takes the sort order as a ListSortDirection, while the case-based queries above take it
		/// as a string.
		/// </summary>
		DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _sortColumn, ListSortDirection _sortOrder);
		DataTable GetConfigurationItemsByEightDReportId(long _eightDReportId);

		IList GetConfigurationItemCollectionByEightDReport(EightDReport _report);

		DataTable FindConfigurationItemParentRelationsForPoolByIDCollection(
			IList _idCollection
			);

		/// <summary>
		/// Top-level pool CIs can be fetched unrestricted or limited to an id collection. Both
		/// overloads take a sequence of SortCommand values, so more than one sort key can be
		/// passed.
		/// </summary>
		DataTable FindTopLevelConfigurationItemsForPool(IEnumerable<SortCommand> _sortCommand);

		DataTable FindTopLevelConfigurationItemsForPool(
			IList _idCollection,
			IEnumerable<SortCommand> _sortCommand
			);

		/// <summary>
		/// Five booleans choose which related data (customers, history, cases, problems, service
		/// calls) is exported along with the listed CIs.
		/// </summary>
		DataTable GetConfigurationItemsForExport(
			IList _configurationItemIDCollection,
			bool _includeCustomers,
			bool _includeHistory,
			bool _includeCases,
			bool _includeProblems,
			bool _includeServiceCalls
			);

		DataTable GetConfigurationItemsOfCaseForRelationControl(Case _case, SortCommand _sortCommand);

		DataTable GetConfigurationItemsOfProblemForRelationControl(Problem _problem, SortCommand _sortCommand);

		/// <summary>
		/// The SLA position variant adds an assigned-only flag, a customer-only flag and a search
		/// expression to the SortCommand.
		/// </summary>
		DataTable GetConfigurationItemsOfSlaPositionForRelationControl(ServiceLevelAgreementPosition _slaPos, bool _onlyAssigned, bool _onlyOfCustomer, string _searchExpression, SortCommand _sortCommand);
	}
}
