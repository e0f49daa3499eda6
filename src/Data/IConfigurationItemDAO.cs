using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using System;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides access to tb_ConfigurationItem and tb_ConfigurationItemRelation
	/// </summary>
	public interface IConfigurationItemDAO
	{
        /// <summary>
        /// Loads a Configuration Item by it's PK-ID
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        ConfigurationItem LoadById(long _id);
        /// <summary>
        /// Loads a Configuration Item by it's BO-ID
        /// </summary>
        /// <param name="_boId"></param>
        /// <returns></returns>
        ConfigurationItem LoadByBoId(string _boId);
        /// <summary>
        /// Loads a Collection of Configuration Items of a Mandator
        /// By giving in a list of Configruation Items ids.
        /// </summary>
        /// <param name="_ids"></param>
        /// <returns></returns>
        IList LoadConfigurationItemsByIds(IList _ids);
        /// <summary>
        /// Loads a Collection of Configuration Items of a Mandator
        /// By a given ConfigurationItem Name. It is used for Auto-Complete
        /// </summary>
        /// <param name="_configurationItemName"></param>
        /// <returns></returns>
        IList LoadConfigurationItemsByName(string _configurationItemName);
        /// <summary>
        /// Returns a Datatable holding all Configuration items for the AutoComplete-Control
        /// on SupportCaseConfigurationItemManager.aspx
        /// </summary>
        /// <param name="_searchString"></param>
        /// <param name="_count"></param>
        /// <param name="_customAttributeGroupBoId"></param>
        /// <returns></returns>
        DataTable GetConfigurationItemsForAutoComplete(string _searchString, int _count, string _customAttributeGroupBoId);
        /// <summary>
        /// Loads all important Information of a ConfigurationItem to be used in a List
        /// </summary>
        /// <returns></returns>
        IList LoadAllTopLevelConfigurationItems(Mandator _mandator);
        /// <summary>
        /// Loads all auto-complete data of Configuration Items which are Still assigned to
        /// A Support Case according to a search String
        /// </summary>
        /// <param name="_searchString"></param>
        /// <param name="_count"></param>
        /// <param name="_supportCase"></param>
        /// <returns></returns>
        DataTable LoadSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs(string _searchString, int _count, Case _supportCase, bool _onlyCustomerCis);
        /// <summary>
        /// Loads all previously selected Configuration items of a Case
        /// </summary>
        /// <param name="_caseId"></param>
        /// <returns></returns>
        IList LoadAllConfigurationItemsOfCase(long _caseId);
        /// <summary>
        /// Loads all Configuration items assigned to a KnowledgeBaseArticle
        /// </summary>
        /// <param name="_kba"></param>
        /// <returns></returns>
        IList LoadAllConfigurationItemsOfKnowledgeBaseArticle(KnowledgeBaseArticle _kba);
        /// <summary>
        /// Loads all child Configuration items of a parent Configuration item, except the deleted ones
        /// </summary>
        /// <param name="_parentConfigurationItemId"></param>
        /// <param name="_mandatorId"></param>
        /// <returns></returns>
        DataTable LoadAllChildConfigurationItemsButDeleted(long _parentConfigurationItemId, long _mandatorId);
        /// <summary>
        /// Loads configurationItem relations for Tree
        /// </summary>
        /// <returns></returns>
        DataTable LoadConfigurationItemRelationsForTree(long _mandatorId);
        /// <summary>
        /// Finds all configurationItems via searchParams
        /// </summary>
        /// <param name="_searchParams"></param>
        /// <returns></returns>
        DataTable FindConfigurationItemsForTree(ConfigurationItemSearchParams _searchParams, long _mandatorId);
        /// <summary>
        /// Loads all the Configuration Items assigned to a particular case.
        /// </summary>
        /// <param name="_caseId"></param>
        /// <param name="_sortColumn"></param>
        /// <param name="_sortOrder"></param>
        /// <param name="_topNumber"></param>
        /// <param name="_dataRestrictiveParams"></param>
        /// <returns></returns>
        DataTable LoadConfigurationItemsOfCase(long _caseId, string _sortColumn, string _sortOrder, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Concats configurationIT with the CI of the User in the SQL-Query 
        /// </summary>
        /// <param name="_searchParams"></param>
        /// <param name="_userId"></param>
        /// <param name="_caseId"></param>
        /// <param name="_topNumber"></param>
        /// <param name="_mandatorId"></param>
        /// <param name="_dataRestrictiveParams"></param>
        /// <returns></returns>
        DataTable GetConfigurationItemsWithUserCIAndOrCaseCI(ConfigurationItemSearchParams _searchParams, long _userId, long _caseId, int _topNumber, long _mandatorId, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Concats configurationItem with the CI of a service call
        /// </summary>
        /// <param name="_searchParams"></param>
        /// <param name="_serviceCallId"></param>
        /// <param name="_topNumber"></param>
        /// <param name="_mandatorId"></param>
        /// <returns></returns>
        DataTable GetConfigurationItemsWithServiceCall(ConfigurationItemSearchParams _searchParams, long _serviceCallId, int _topNumber, long _mandatorId);      
		/// <summary>
		/// Gets the CIs assigned to a specific service call
		/// </summary>
		/// <param name="_serviceCallId"></param>
		/// <returns></returns>
		DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _sortColumn, ListSortDirection _sortOrder, int _topNumber);

        /// <summary>
        /// Loads all CI's that were assigned to the current clone.
        /// </summary>
        /// <param name="_eightDReportId"></param>
        /// <returns></returns>
        DataTable LoadConfigurationItemsByEightDReportId(long _eightDReportId);

        /// <summary>
        /// Loads all CI's that were assigned to the current clone.
        /// </summary>
        /// <param name="_report"></param>
        /// <returns></returns>
        IList LoadConfigurationItemCollectionByEightDReport(EightDReport _report);

        /// <summary>
        /// Loads all Configuration Item parent relations for a given id collection
        /// </summary>
        /// <param name="_idCollection"></param>
        /// <param name="_dataRestrictiveParams"></param>
        /// <returns></returns>
        DataTable FindConfigurationItemParentRelationsForPoolByIdCollection(IList _idCollection, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Loads called Configuration Items of the top level pool.
        /// </summary>
        /// <param name="_idCollection"></param>
        /// <param name="_sortCommand"></param>
        /// <param name="_mandatorId"></param>
        /// <param name="_dataRestrictiveParams"></param>
        /// <returns></returns>
        DataTable FindTopLevelConfigurationItemsForPool(IList _idCollection, IEnumerable<SortCommand> _sortCommand, long _mandatorId, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Loads all relevant Information for an Export Excel file.
        /// </summary>
        /// <param name="_configurationItemIDCollection"></param>
        /// <param name="_includeCustomers"></param>
        /// <param name="_includeHistory"></param>
        /// <param name="_includeCases"></param>
        /// <param name="_includeProblems"></param>
        /// <param name="_includeServiceCalls"></param>
        /// <param name="_dataRestrictiveParams"></param>
        DataTable FindConfigurationItemsForExport(IList _configurationItemIDCollection, bool _includeCustomers, bool _includeHistory, bool _includeCases, bool _includeProblems, bool _includeServiceCalls, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Reads serviceReport by boID and name
        /// </summary>
        /// <param name="_boId"></param>
        /// <param name="_name"></param>
        /// <param name="_quantityDescriptions"></param>
        /// <param name="_priceDescriptions"></param>
        /// <param name="_customAttributeGroupBoId"></param>
        /// <param name="_applyBoId"></param>
        /// <param name="_applyName"></param>
        /// <returns></returns>
        DataTable GetConfigurationItemServiceReportData(string _boId, string _name, Dictionary<long, string> _quantityDescriptions, Dictionary<long, string> _priceDescriptions, string _customAttributeGroupBoId, bool _applyBoId, bool _applyName);
        /// <summary>
        /// Saves a Configuration Item
        /// </summary>
        /// <param name="_configurationItem"></param>
        void Save(ConfigurationItem _configurationItem);
        /// <summary>
        /// Deletes all Configuration Item Relations in the given CI Tree. Used for Clone.
        /// </summary>
        void DeleteConfigurationItemRelations(ConfigurationItem _currentItem);
        /// <summary>
        /// Loads a count of Configuration Items according to a BO-ID
        /// </summary>
        /// <param name="_configurationItemBoId"></param>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        int GetCountConfigurationItemsByBoId(string _configurationItemBoId, Mandator _mandator);
        /// <summary>
        /// Gets all ConfigurationItemRelations of a ConfigurationItem.
        /// </summary>
        /// <param name="_configurationItem"></param>
        /// <param name="_sortColumn">Column to sort result</param>
        /// <param name="_sortOrder">Order to sort: ASC, DESC</param>
        /// <param name="_topNumber">Indicate at most how many records are to be returned: -1 to return all, otherwise returns sql: SELECT TOP _topNumber  ...</param>
        /// <param name="_dataRestrictiveParams">Indicates how far to restrict result: e.g., import structure info, CIML info, etc.</param>
        /// <returns></returns>
        DataTable FindConfigurationItemParentRelations(ConfigurationItem _configurationItem, string _sortColumn, string _sortOrder, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Gets all ConfigurationItemRelations of a ConfigurationItem.
        /// </summary>
        /// <param name="_configurationItemId"></param>
        /// <param name="_sortColumn">Column to sort result</param>
        /// <param name="_sort">Order to sort: ASC, DESC</param>
        /// <param name="_iDList">Searchable Id list</param>
        /// <param name="_topNumber">Indicate at most how many records are to be returned: -1 to return all, otherwise returns sql: SELECT TOP _topNumber ...</param>
        /// <param name="_dataRestrictiveParams">Indicates how far to restrict result: e.g., structure info, CIML info, etc.</param>
        /// <returns></returns>
        DataTable FindConfigurationItemChildRelations(long _configurationItemId, string _sortColumn, string _sort, ArrayList _iDList, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams);
        /// <summary>
        /// Loads all ConfigurationItemRelations where _parentId is _parentConfigurationItem
        /// and _childConfigurationItemId is _childConfigurationItem
        /// </summary>
        /// <param name="_parentConfigurationItemId"></param>
        /// <param name="_childConfigurationItemId"></param>
        /// <returns></returns>
        DataTable FindConfigurationItemRelations(long _parentConfigurationItemId, long _childConfigurationItemId);
        /// <summary>
        /// Creates a Relation between two CIs
        /// </summary>
        /// <param name="_parentCIId"></param>
        /// <param name="_childCIId"></param>
        /// <param name="_relationType"></param>
        void CreateConfigurationItemRelation(long _parentCIId, long _childCIId, int _relationType);
        /// <summary>
        /// Deletes a relation between two CIs
        /// </summary>
        /// <param name="_parentConfigurationItemId"></param>
        /// <param name="_childConfigurationItemId"></param>
        void DeleteConfigurationItemRelation(long _parentConfigurationItemId, long _childConfigurationItemId);
        /// <summary>
        /// returns the parent ci of the given ci
        /// </summary>
        /// <param name="_configurationItem"></param>
        /// <returns></returns>
        IList LoadParentConfigurationItems(ConfigurationItem _configurationItem);
    }
}
