/*
 * Builds PostgreSQL statements for configuration items and their relations and hands them, with
 * their values, to the inherited Query, LoadCollection, LoadSingle, Execute and Scalar. Most list
 * queries create a CaseQueryFilter, add conditions through the private helpers AddKeyword,
 * AddGroup, Search and Restrict, and take filter.Where only after the last condition is in.
 * filter.Values then goes to the call, so the placeholders that filter.P wrote into the text get
 * their values. Every helper writes its conditions against the alias ci, so a query that uses them
 * must name tbConfigurationItem ci. Sorting and row limits go through filter.Sorted, with name
 * passed as the default column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Configuration items (tbConfigurationItem) and their relations (tbConfigurationItemRelation:
    /// tbConfigurationItem_ID is the parent, tbRelatedConfigurationItem_ID the child). Deleted items
    /// keep their row with status 0 (ConfigurationItemStatus.DELETED).
    /// </summary>
    public class ConfigurationItemDAO : AbstractDAO, IConfigurationItemDAO
    {
        /// <summary>
        /// The condition names the alias ci, so every query using it must alias the item table as
        /// ci; in LoadConfigurationItemRelationsForTree ci is the child end, so there it tests the
        /// child.
        /// </summary>
        private const string NOT_DELETED = "ci.status <> 0";

        public ConfigurationItem LoadById(long _id)
        {
            return LoadById<ConfigurationItem>(_id);
        }

        public ConfigurationItem LoadByBoId(string _boId)
        {
            return LoadSingle<ConfigurationItem>("SELECT * FROM tbConfigurationItem WHERE boConfigurationItemId = @p0", _boId);
        }

        public IList LoadConfigurationItemsByIds(IList _ids)
        {
            // CaseQueryFilter.Ids turns the list into one value, so ANY(@p0) matches each id
            // through a single parameter.
            return LoadCollection<ConfigurationItem>("SELECT * FROM tbConfigurationItem WHERE tbConfigurationItem_ID = ANY(@p0) ORDER BY name", CaseQueryFilter.Ids(_ids));
        }

        /// <summary>
        /// The items whose name starts with the text, in any case.
        /// </summary>
        public IList LoadConfigurationItemsByName(string _configurationItemName)
        {
            // The text is a prefix: Ser matches both Server and server-rack, since ILIKE ignores
            // case; deleted items are not excluded here.
            return LoadCollection<ConfigurationItem>("SELECT * FROM tbConfigurationItem WHERE name ILIKE @p0 || '%' ORDER BY name", _configurationItemName);
        }

        /// <summary>
        /// Undeleted items whose id or name starts with the text, of the group (by its id) when one
        /// is given; a count of 0 or less gives all.
        /// </summary>
        public DataTable GetConfigurationItemsForAutoComplete(string _searchString, int _count, string _customAttributeGroupBoId)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add(NOT_DELETED);
            // AddKeyword adds nothing for an empty or null text, so then every undeleted item (of
            // the group, if given) qualifies.
            AddKeyword(filter, _searchString);
            // Passing 0 as the group id makes AddGroup match by the group's business id.
            if (!string.IsNullOrEmpty(_customAttributeGroupBoId)) AddGroup(filter, 0, _customAttributeGroupBoId);
            // filter.Where is taken only here, after all conditions are in, so the WHERE text and
            // filter.Values agree.
            return Query(filter.Sorted(SELECT_ITEMS + filter.Where, "name", "ASC", "name", _count), filter.Values);
        }

        public IList LoadAllTopLevelConfigurationItems(Mandator _mandator)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add(NOT_DELETED).Add(TOP_LEVEL);
            // TOP_LEVEL keeps items that no relation names as the child; the mandator is bound as
            // a parameter.
            filter.Add("ci.tbMandator_ID = " + filter.P(_mandator));
            return LoadCollection<ConfigurationItem>("SELECT ci.* FROM tbConfigurationItem ci" + filter.Where + " ORDER BY ci.name", filter.Values);
        }

        /// <summary>
        /// Undeleted items that match the text and are not yet linked to the case; with
        /// _onlyCustomerCis only those linked to the case's customer or to the customer's company.
        /// </summary>
        public DataTable LoadSupportCaseConfigurationItemsForAutoCompleteExcludeAssignedCIs(string _searchString, int _count, Case _supportCase, bool _onlyCustomerCis)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add(NOT_DELETED);
            AddKeyword(filter, _searchString);
            // Items already linked to the case through tbSupportCaseConfigurationItem are left
            // out.
            filter.Add("ci.tbConfigurationItem_ID NOT IN (SELECT tbConfigurationItem_ID FROM tbSupportCaseConfigurationItem WHERE tbSupportCase_ID = " + filter.P(_supportCase) + ")");
            if (_onlyCustomerCis)
            {
                string caseId = filter.P(_supportCase);
                // The case row supplies its customer, and the LEFT JOIN to tbUser gives that
                // customer's company; a link passes when it is to the customer or to that company.
                // When the case has no customer both comparisons are NULL and no item passes; when
                // the customer has no company only direct links to the customer count.
                filter.Add("EXISTS (SELECT 1 FROM tbUserConfigurationItem u JOIN tbSupportCase c ON c.tbSupportCase_ID = " + caseId
                           + " LEFT JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID WHERE u.tbConfigurationItem_ID = ci.tbConfigurationItem_ID"
                           + " AND (u.tbUser_ID = c.tbCustomer_ID OR u.tbCompany_ID = cu.tbCompany_ID))");
            }
            return Query(filter.Sorted(SELECT_ITEMS + filter.Where, "name", "ASC", "name", _count), filter.Values);
        }

        /// <summary>
        /// The items linked to the case, as support case configuration items or as case relations.
        /// </summary>
        public IList LoadAllConfigurationItemsOfCase(long _caseId)
        {
            // The same @p0 serves both branches; UNION drops duplicates, so an item linked both
            // ways is listed once.
            return LoadCollection<ConfigurationItem>("SELECT * FROM tbConfigurationItem WHERE tbConfigurationItem_ID IN"
                                                     + " (SELECT tbConfigurationItem_ID FROM tbSupportCaseConfigurationItem WHERE tbSupportCase_ID = @p0"
                                                     + " UNION SELECT tbConfigurationItem_ID FROM tbCaseAndConfigurationItemRelation WHERE tbSupportCase_ID = @p0) ORDER BY name", _caseId);
        }

        public IList LoadAllConfigurationItemsOfKnowledgeBaseArticle(KnowledgeBaseArticle _kba)
        {
            // The join finds the item named in the article's own tbConfigurationItem_ID column.
            return LoadCollection<ConfigurationItem>("SELECT ci.* FROM tbConfigurationItem ci JOIN tbKnowledgeBaseArticle k ON k.tbConfigurationItem_ID = ci.tbConfigurationItem_ID"
                                                     + " WHERE k.tbKnowledgeBaseArticle_ID = @p0 ORDER BY ci.name", _kba);
        }

        public DataTable LoadAllChildConfigurationItemsButDeleted(long _parentConfigurationItemId, long _mandatorId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The relations between undeleted items of the mandator, with the names of both ends.
        /// </summary>
        public DataTable LoadConfigurationItemRelationsForTree(long _mandatorId)
        {
            // Both ends must belong to the mandator and be undeleted; p.status <> 0 checks the
            // parent and NOT_DELETED, through the alias ci, the child.
            return Query("SELECT r.tbConfigurationItem_ID, r.tbRelatedConfigurationItem_ID, r.relationType, p.name AS parentName, ci.name AS childName"
                         + " FROM tbConfigurationItemRelation r JOIN tbConfigurationItem p ON p.tbConfigurationItem_ID = r.tbConfigurationItem_ID"
                         + " JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = r.tbRelatedConfigurationItem_ID"
                         + " WHERE p.tbMandator_ID = @p0 AND ci.tbMandator_ID = @p0 AND p.status <> 0 AND " + NOT_DELETED + " ORDER BY p.name, ci.name", _mandatorId);
        }

        public DataTable FindConfigurationItemsForTree(ConfigurationItemSearchParams _searchParams, long _mandatorId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The items linked to the case, with the id of the link (tbSupportCaseConfigurationItem_ID).
        /// </summary>
        public DataTable LoadConfigurationItemsOfCase(long _caseId, string _sortColumn, string _sortOrder, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // Only items linked to the case are joined in; Restrict may then narrow them to what
            // the user may see, and filter.Where is read after both.
            filter.Add("s.tbSupportCase_ID = " + filter.P(_caseId));
            Restrict(filter, _dataRestrictiveParams);
            string sql = "SELECT ci.*, s.tbSupportCaseConfigurationItem_ID FROM tbConfigurationItem ci"
                         + " JOIN tbSupportCaseConfigurationItem s ON s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "name", _topNumber), filter.Values);
        }

        /// <summary>
        /// The undeleted items of the mandator that match the search, each with the id of its link to
        /// the user (tbUserConfigurationItem_ID) and to the case (tbSupportCaseConfigurationItem_ID),
        /// NULL where there is none; an id of 0 links nothing.
        /// </summary>
        public DataTable GetConfigurationItemsWithUserCIAndOrCaseCI(ConfigurationItemSearchParams _searchParams, long _userId, long _caseId, int _topNumber, long _mandatorId, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // min() gives the lowest link id when an item has several links to the same user or
            // case, so each item stays a single row.
            string sql = "SELECT ci.*, (SELECT min(u.tbUserConfigurationItem_ID) FROM tbUserConfigurationItem u WHERE u.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND u.tbUser_ID = " + filter.P(_userId) + ") AS tbUserConfigurationItem_ID,"
                         + " (SELECT min(s.tbSupportCaseConfigurationItem_ID) FROM tbSupportCaseConfigurationItem s WHERE s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND s.tbSupportCase_ID = " + filter.P(_caseId) + ") AS tbSupportCaseConfigurationItem_ID"
                         + " FROM tbConfigurationItem ci";
            // Search always limits to undeleted items of the mandator before its optional
            // criteria; Restrict follows, so both sets of conditions are in filter.Where when it
            // is read below.
            Search(filter, _searchParams, _mandatorId);
            Restrict(filter, _dataRestrictiveParams);
            // SortDirectionToString turns the ListSortDirection into the text that Sorted takes.
            return Query(filter.Sorted(sql + filter.Where, _searchParams.SortField, SortCommand.SortDirectionToString(_searchParams.SortDirection), "name", _topNumber), filter.Values);
        }

        /// <summary>
        /// As GetConfigurationItemsWithUserCIAndOrCaseCI, with the id of the link to the service call
        /// (tbServiceCallConfigurationItem_ID).
        /// </summary>
        public DataTable GetConfigurationItemsWithServiceCall(ConfigurationItemSearchParams _searchParams, long _serviceCallId, int _topNumber, long _mandatorId)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // min() keeps one row per item when it is linked to the service call more than once;
            // items without a link get NULL.
            string sql = "SELECT ci.*, (SELECT min(s.tbServiceCallConfigurationItem_ID) FROM tbServiceCallConfigurationItem s WHERE s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND s.tbServiceCall_ID = "
                         + filter.P(_serviceCallId) + ") AS tbServiceCallConfigurationItem_ID FROM tbConfigurationItem ci";
            // Only Search applies here; no data restriction parameters are taken.
            Search(filter, _searchParams, _mandatorId);
            return Query(filter.Sorted(sql + filter.Where, _searchParams.SortField, SortCommand.SortDirectionToString(_searchParams.SortDirection), "name", _topNumber), filter.Values);
        }

        public DataTable GetConfigurationItemsOfServiceCall(long _serviceCallId, string _sortColumn, ListSortDirection _sortOrder, int _topNumber)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The WHERE is written straight into the text and no condition is added to the filter,
            // so filter.Where is not used; the filter only carries the parameter and the sorting.
            string sql = "SELECT ci.*, s.tbServiceCallConfigurationItem_ID FROM tbConfigurationItem ci JOIN tbServiceCallConfigurationItem s ON s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID"
                         + " WHERE s.tbServiceCall_ID = " + filter.P(_serviceCallId);
            return Query(filter.Sorted(sql, _sortColumn, SortCommand.SortDirectionToString(_sortOrder), "name", _topNumber), filter.Values);
        }

        public DataTable LoadConfigurationItemsByEightDReportId(long _eightDReportId)
        {
            // Same join as LoadConfigurationItemCollectionByEightDReport, returned as rows instead
            // of objects; deleted items are not excluded.
            return Query("SELECT ci.* FROM tbConfigurationItem ci JOIN " + EIGHT_D_RELATION + " r ON r.tbConfigurationItem_ID = ci.tbConfigurationItem_ID WHERE r.tb8DReport_ID = @p0 ORDER BY ci.name", _eightDReportId);
        }

        public IList LoadConfigurationItemCollectionByEightDReport(EightDReport _report)
        {
            return LoadCollection<ConfigurationItem>("SELECT ci.* FROM tbConfigurationItem ci JOIN " + EIGHT_D_RELATION + " r ON r.tbConfigurationItem_ID = ci.tbConfigurationItem_ID WHERE r.tb8DReport_ID = @p0 ORDER BY ci.name", _report);
        }

        /// <summary>
        /// The relations whose child is one of the items, with the parent's id, name and business id.
        /// </summary>
        public DataTable FindConfigurationItemParentRelationsForPoolByIdCollection(IList _idCollection, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // NOT_DELETED applies to ci, which here is the parent end, so relations from deleted
            // parents are dropped while the child's status is not checked.
            filter.Add("r.tbRelatedConfigurationItem_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_idCollection)) + ")").Add(NOT_DELETED);
            Restrict(filter, _dataRestrictiveParams);
            return Query("SELECT r.tbConfigurationItem_ID, r.tbRelatedConfigurationItem_ID, r.relationType, ci.name, ci.boConfigurationItemId FROM tbConfigurationItemRelation r"
                         + " JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = r.tbConfigurationItem_ID" + filter.Where + " ORDER BY ci.name", filter.Values);
        }

        /// <summary>
        /// The undeleted items of the mandator without a parent, among the ids when a list is given.
        /// </summary>
        public DataTable FindTopLevelConfigurationItemsForPool(IList _idCollection, IEnumerable<SortCommand> _sortCommand, long _mandatorId, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add(NOT_DELETED).Add(TOP_LEVEL);
            filter.Add("ci.tbMandator_ID = " + filter.P(_mandatorId));
            // A null list means no id limit; otherwise only the listed ids remain.
            if (_idCollection != null) filter.Add("ci.tbConfigurationItem_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_idCollection)) + ")");
            Restrict(filter, _dataRestrictiveParams);
            List<string> order = new List<string>();
            if (_sortCommand != null)
            {
                foreach (SortCommand command in _sortCommand)
                {
                    // CaseQueryFilter.OrderBy returns a whole ORDER BY clause; cutting off its
                    // leading ' ORDER BY ' keeps just the term, so ' ORDER BY name DESC' yields
                    // 'name DESC' and several commands can be joined with commas.
                    order.Add(CaseQueryFilter.OrderBy(command.SortField, SortCommand.SortDirectionToString(command.SortDirection), "name").Substring(" ORDER BY ".Length));
                }
            }
            // With no sort commands, or a null sequence, the list falls back to name ascending.
            if (order.Count == 0) order.Add("name ASC");
            // The filtered query becomes the subquery q, so the ORDER BY terms refer to its output
            // columns without the ci alias; for commands name DESC and dateCreated ASC the tail
            // reads ORDER BY name DESC, dateCreated ASC.
            return Query("SELECT * FROM (" + SELECT_ITEMS + filter.Where + ") q ORDER BY " + string.Join(", ", order), filter.Values);
        }

        /// <summary>
        /// The items with the ids, each optionally with its linked users and companies (customers),
        /// its history fields, incidents, problems and service calls as comma separated text.
        /// </summary>
        public DataTable FindConfigurationItemsForExport(IList _configurationItemIDCollection, bool _includeCustomers, bool _includeHistory, bool _includeCases, bool _includeProblems, bool _includeServiceCalls, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("ci.tbConfigurationItem_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_configurationItemIDCollection)) + ")");
            Restrict(filter, _dataRestrictiveParams);
            // Each flag adds one correlated subquery to the select list; string_agg gives NULL for
            // an item without matching rows.
            string sql = "SELECT ci.*";
            if (_includeCustomers)
            {
                // For a user link the user's last and first name are joined; for a company link
                // the user columns are NULL, so the concatenation is NULL and COALESCE falls back
                // to the company name. An entry that still ends up NULL, such as one with no
                // relation type, is skipped by string_agg.
                sql += ", (SELECT string_agg(COALESCE(us.lastName || ' ' || us.firstName, co.companyName) || ' (' || u.relationType || ')', ', ') FROM tbUserConfigurationItem u"
                       + " LEFT JOIN tbUser us ON us.tbUser_ID = u.tbUser_ID LEFT JOIN tbCompany co ON co.tbCompany_ID = u.tbCompany_ID WHERE u.tbConfigurationItem_ID = ci.tbConfigurationItem_ID) AS customers";
            }
            if (_includeHistory)
            {
                // Entries are joined oldest first by dateCreated; a missing change text counts as
                // empty, so such an entry is the field name followed by a space.
                sql += ", (SELECT string_agg(h.field || ' ' || COALESCE(h.changeTextFallback, ''), ', ' ORDER BY h.dateCreated) FROM tbConfigurationItemHistoryEntry h WHERE h.tbConfigurationItem_ID = ci.tbConfigurationItem_ID) AS history";
            }
            // CasesOfItem binds the discriminator as a parameter, so the incidents and problems
            // columns differ only in it.
            if (_includeCases) sql += ", " + CasesOfItem(filter, Case.DISCRIMINATOR_INCIDENT) + " AS cases";
            if (_includeProblems) sql += ", " + CasesOfItem(filter, Problem.DISCRIMINATOR_PROBLEM) + " AS problems";
            if (_includeServiceCalls)
            {
                // The service call ids are cast to text because string_agg joins text.
                sql += ", (SELECT string_agg(s.tbServiceCall_ID::text, ', ') FROM tbServiceCallConfigurationItem s WHERE s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID) AS serviceCalls";
            }
            // filter.Where is appended only now, after Restrict and every subquery placeholder are
            // in the filter.
            return Query(sql + " FROM tbConfigurationItem ci" + filter.Where + " ORDER BY ci.name", filter.Values);
        }

        /// <summary>
        /// The undeleted items (by business id and/or name when asked) with their id as an int, and
        /// as quantity and price the values of their custom attributes whose templates' business ids
        /// the descriptions hold; limited to the group (by its business id) when one is given.
        /// </summary>
        public DataTable GetConfigurationItemServiceReportData(string _boId, string _name, Dictionary<long, string> _quantityDescriptions, Dictionary<long, string> _priceDescriptions, string _customAttributeGroupBoId, bool _applyBoId, bool _applyName)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add(NOT_DELETED);
            // The id is cast to integer for the report; each of quantity and price is NULL when
            // the item has no attribute of the listed templates.
            string sql = "SELECT ci.tbConfigurationItem_ID::integer AS tbConfigurationItem_ID, ci.boConfigurationItemId, ci.name, "
                         + AttributeOf(filter, _quantityDescriptions) + " AS quantity, " + AttributeOf(filter, _priceDescriptions) + " AS price FROM tbConfigurationItem ci";
            // The flags decide whether each criterion applies; the match is exact, unlike the
            // ILIKE searches elsewhere.
            if (_applyBoId) filter.Add("ci.boConfigurationItemId = " + filter.P(_boId));
            if (_applyName) filter.Add("ci.name = " + filter.P(_name));
            // The group is matched by business id only, since AddGroup gets 0 as the group id.
            if (!string.IsNullOrEmpty(_customAttributeGroupBoId)) AddGroup(filter, 0, _customAttributeGroupBoId);
            return Query(sql + filter.Where + " ORDER BY ci.name", filter.Values);
        }

        public void Save(ConfigurationItem _configurationItem)
        {
            SaveObject(_configurationItem);
        }

        /// <summary>
        /// Removes every relation in which the item is parent or child.
        /// </summary>
        public void DeleteConfigurationItemRelations(ConfigurationItem _currentItem)
        {
            // One bound value serves both columns, so a single statement covers both ends.
            Execute("DELETE FROM tbConfigurationItemRelation WHERE tbConfigurationItem_ID = @p0 OR tbRelatedConfigurationItem_ID = @p0", _currentItem);
        }

        public int GetCountConfigurationItemsByBoId(string _configurationItemBoId, Mandator _mandator)
        {
            // Deleted items are counted too, since status is not checked; the count is converted
            // to int.
            return Convert.ToInt32(Scalar("SELECT count(*) FROM tbConfigurationItem WHERE boConfigurationItemId = @p0 AND tbMandator_ID = @p1", _configurationItemBoId, _mandator));
        }

        /// <summary>
        /// The parents of the item, with the relation type.
        /// </summary>
        public DataTable FindConfigurationItemParentRelations(ConfigurationItem _configurationItem, string _sortColumn, string _sortOrder, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The item is matched as the child end and the join picks up the parent row; status is
            // not checked, so deleted parents appear.
            filter.Add("r.tbRelatedConfigurationItem_ID = " + filter.P(_configurationItem));
            Restrict(filter, _dataRestrictiveParams);
            string sql = "SELECT ci.*, r.relationType FROM tbConfigurationItem ci JOIN tbConfigurationItemRelation r ON r.tbConfigurationItem_ID = ci.tbConfigurationItem_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "name", _topNumber), filter.Values);
        }

        /// <summary>
        /// The children of the item, with the relation type; only those among the ids when a list is
        /// given.
        /// </summary>
        public DataTable FindConfigurationItemChildRelations(long _configurationItemId, string _sortColumn, string _sort, ArrayList _iDList, int _topNumber, ConfigurationItemDataRestrictiveSearchParams _dataRestrictiveParams)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("r.tbConfigurationItem_ID = " + filter.P(_configurationItemId));
            // A null list keeps all children; otherwise the ids limit the child items ci.
            if (_iDList != null) filter.Add("ci.tbConfigurationItem_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_iDList)) + ")");
            Restrict(filter, _dataRestrictiveParams);
            string sql = "SELECT ci.*, r.relationType FROM tbConfigurationItem ci JOIN tbConfigurationItemRelation r ON r.tbRelatedConfigurationItem_ID = ci.tbConfigurationItem_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sort, "name", _topNumber), filter.Values);
        }

        /// <summary>
        /// The relation rows between parent and child; an id of 0 stands for any item.
        /// </summary>
        public DataTable FindConfigurationItemRelations(long _parentConfigurationItemId, long _childConfigurationItemId)
        {
            // Each id is compared with 0 inside the SQL: (0, 7) returns every relation whose child
            // is 7, (3, 0) every relation whose parent is 3, and (0, 0) the whole table.
            return Query("SELECT tbConfigurationItem_ID, tbRelatedConfigurationItem_ID, relationType FROM tbConfigurationItemRelation"
                         + " WHERE (@p0 = 0 OR tbConfigurationItem_ID = @p0) AND (@p1 = 0 OR tbRelatedConfigurationItem_ID = @p1)", _parentConfigurationItemId, _childConfigurationItemId);
        }

        public void CreateConfigurationItemRelation(long _parentCIId, long _childCIId, int _relationType)
        {
            // The values are stored as given, with the relation type as a plain integer.
            Execute("INSERT INTO tbConfigurationItemRelation (tbConfigurationItem_ID, tbRelatedConfigurationItem_ID, relationType) VALUES (@p0, @p1, @p2)", _parentCIId, _childCIId, _relationType);
        }

        public void DeleteConfigurationItemRelation(long _parentConfigurationItemId, long _childConfigurationItemId)
        {
            // Only the exact parent to child direction is removed; a relation stored the other way
            // round stays.
            Execute("DELETE FROM tbConfigurationItemRelation WHERE tbConfigurationItem_ID = @p0 AND tbRelatedConfigurationItem_ID = @p1", _parentConfigurationItemId, _childConfigurationItemId);
        }

        public IList LoadParentConfigurationItems(ConfigurationItem _configurationItem)
        {
            // Unlike the DataTable lists this returns objects ordered by id, and items with status
            // 0 are included.
            return LoadCollection<ConfigurationItem>("SELECT ci.* FROM tbConfigurationItem ci JOIN tbConfigurationItemRelation r ON r.tbConfigurationItem_ID = ci.tbConfigurationItem_ID"
                                                     + " WHERE r.tbRelatedConfigurationItem_ID = @p0 ORDER BY ci.tbConfigurationItem_ID", _configurationItem);
        }

        #region Private

        /// <summary>
        /// The base select of the lists; conditions and ordering are appended after it.
        /// </summary>
        private const string SELECT_ITEMS = "SELECT ci.* FROM tbConfigurationItem ci";

        /// <summary>
        /// An item counts as top level when no relation names it as the child; the condition
        /// depends on the outer alias ci.
        /// </summary>
        private const string TOP_LEVEL = "NOT EXISTS (SELECT 1 FROM tbConfigurationItemRelation r WHERE r.tbRelatedConfigurationItem_ID = ci.tbConfigurationItem_ID)";

        /// <summary>
        /// The relation table of 8D reports and configuration items (IEightDReportAndConfigurationItemRelationDAO).
        /// </summary>
        private const string EIGHT_D_RELATION = "tb8DReportAndConfigurationItemRelation";

        /// <summary>
        /// Matches the text as a prefix of either the name or the business id, ignoring case; an
        /// empty or null text adds no condition, and the one placeholder is used twice.
        /// </summary>
        private static void AddKeyword(CaseQueryFilter _filter, string _searchString)
        {
            if (string.IsNullOrEmpty(_searchString)) return;
            string keyword = _filter.P(_searchString);
            _filter.Add("(ci.name ILIKE " + keyword + " || '%' OR ci.boConfigurationItemId ILIKE " + keyword + " || '%')");
        }

        /// <summary>
        /// Limits to items whose custom attribute header belongs to the group (by id, or by business
        /// id when the id is 0).
        /// </summary>
        private static void AddGroup(CaseQueryFilter _filter, long _groupId, string _groupBoId)
        {
            // A nonzero id wins over the business id; Search calls this only when one of them is
            // set, while the other callers pass 0 and a nonempty business id.
            string group = _groupId != 0 ? "g.tbCustomAttributeGroup_ID = " + _filter.P(_groupId) : "g.boCustomAttributeGroupId = " + _filter.P(_groupBoId);
            // The item's custom attribute header must belong to the group; an item without a
            // header has NULL there and never matches.
            _filter.Add("EXISTS (SELECT 1 FROM tbCustomAttributeHeader h JOIN tbCustomAttributeGroup g ON g.tbCustomAttributeGroup_ID = h.tbCustomAttributeGroup_ID"
                        + " WHERE h.tbCustomAttributeHeader_ID = ci.tbCustomAttributeHeader_ID AND " + group + ")");
        }

        /// <summary>
        /// The search of the configuration item lists: undeleted items of the mandator, by name,
        /// business id, creation period, comment, custom attribute values, group, top level and the
        /// customer or company they are linked to.
        /// </summary>
        private static void Search(CaseQueryFilter _filter, ConfigurationItemSearchParams _searchParams, long _mandatorId)
        {
            // These two conditions are always added, so every Search result is undeleted and of
            // the mandator.
            _filter.Add(NOT_DELETED).Add("ci.tbMandator_ID = " + _filter.P(_mandatorId));
            // Name, business id and comment are substring matches with '%' on both sides, unlike
            // the prefix match of AddKeyword.
            if (!string.IsNullOrEmpty(_searchParams.Name)) _filter.Add("ci.name ILIKE '%' || " + _filter.P(_searchParams.Name) + " || '%'");
            if (!string.IsNullOrEmpty(_searchParams.BoConfigurationItemId)) _filter.Add("ci.boConfigurationItemId ILIKE '%' || " + _filter.P(_searchParams.BoConfigurationItemId) + " || '%'");
            // Both date bounds are inclusive and each is optional; with only DateCreatedTo, all
            // items created up to it qualify.
            if (_searchParams.DateCreatedFrom.HasValue) _filter.Add("ci.dateCreated >= " + _filter.P(_searchParams.DateCreatedFrom.Value));
            if (_searchParams.DateCreatedTo.HasValue) _filter.Add("ci.dateCreated <= " + _filter.P(_searchParams.DateCreatedTo.Value));
            if (!string.IsNullOrEmpty(_searchParams.DescriptionKeyword)) _filter.Add("ci.kommentar ILIKE '%' || " + _filter.P(_searchParams.DescriptionKeyword) + " || '%'");
            if (_searchParams.OnlyTopLevelCIs) _filter.Add(TOP_LEVEL);
            if (_searchParams.TbCustomAttributeGroupId != 0 || !string.IsNullOrEmpty(_searchParams.BoCustomAttributeGroupId))
            {
                AddGroup(_filter, _searchParams.TbCustomAttributeGroupId, _searchParams.BoCustomAttributeGroupId);
            }
            if (_searchParams.CustomAttributes != null)
            {
                foreach (CustomAttribute attribute in _searchParams.CustomAttributes)
                {
                    // Attributes with an empty value are skipped; each other one adds its own
                    // EXISTS on the item's header, matching its template and a substring of its
                    // value.
                    if (string.IsNullOrEmpty(attribute.Value)) continue;
                    _filter.Add("EXISTS (SELECT 1 FROM tbCustomAttribute a WHERE a.tbCustomAttributeHeader_ID = ci.tbCustomAttributeHeader_ID AND a.tbCustomAttributeTemplate_ID = "
                                + _filter.P(attribute.CustomAttributeTemplate) + " AND a.value ILIKE '%' || " + _filter.P(attribute.Value) + " || '%')");
                }
            }
            if (_searchParams.DisplayCustomerCIOnly || _searchParams.FilterCisForCustomerId != 0 || _searchParams.FilterCisForCompanyId != 0)
            {
                // The link may be to the customer or to the company, with both ids bound as given;
                // the condition is added when any of the three settings is on.
                _filter.Add("EXISTS (SELECT 1 FROM tbUserConfigurationItem u WHERE u.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND (u.tbUser_ID = "
                            + _filter.P(_searchParams.FilterCisForCustomerId) + " OR u.tbCompany_ID = " + _filter.P(_searchParams.FilterCisForCompanyId) + "))");
            }
        }

        /// <summary>
        /// Limits to the items the user may see: all, those linked to the user's company (and, in the
        /// hierarchy, to its child companies, by tbCompanyRelation) or to the company's users, or else
        /// only those linked to the user.
        /// </summary>
        private static void Restrict(CaseQueryFilter _filter, ConfigurationItemDataRestrictiveSearchParams _params)
        {
            // Without parameters, or with SearchAll, nothing is limited.
            if (_params == null || _params.SearchAll) return;
            // The condition is left open after the user test: a company branch below appends its
            // OR inside the same parentheses, and the two closing ones are added at the end, one
            // for that group and one for EXISTS.
            string linked = "EXISTS (SELECT 1 FROM tbUserConfigurationItem u LEFT JOIN tbUser us ON us.tbUser_ID = u.tbUser_ID WHERE u.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND (u.tbUser_ID = "
                            + _filter.P(_params.UserId);
            if (_params.SearchMyCompanyHierarchical)
            {
                // The recursive query starts from the user's company and adds the child companies
                // of each company found, level by level: with company 1 parent of 2 and 2 parent
                // of 3 it yields 1, 2, 3. UNION drops rows already found, so the recursion ends.
                // COALESCE takes the company of a company link, or for a user link that user's
                // company.
                linked += " OR COALESCE(u.tbCompany_ID, us.tbCompany_ID) IN (WITH RECURSIVE h(id) AS (SELECT " + _filter.P(_params.CompanyId)
                          + "::bigint UNION SELECT cr.tbChildCompany_ID FROM tbCompanyRelation cr JOIN h ON cr.tbParentCompany_ID = h.id) SELECT id FROM h)";
            }
            else if (_params.SearchMyCompany)
            {
                // Without the hierarchy only the company itself counts; the hierarchical setting
                // wins when both are on.
                linked += " OR COALESCE(u.tbCompany_ID, us.tbCompany_ID) = " + _filter.P(_params.CompanyId);
            }
            _filter.Add(linked + "))");
        }

        /// <summary>
        /// The business ids of the incidents or problems (by discriminator) linked to the item.
        /// </summary>
        private static string CasesOfItem(CaseQueryFilter _filter, string _discriminator)
        {
            // string_agg gives NULL when no case of that discriminator is linked to the item.
            return "(SELECT string_agg(c.boSupportCaseId, ', ') FROM tbSupportCaseConfigurationItem s JOIN tbSupportCase c ON c.tbSupportCase_ID = s.tbSupportCase_ID"
                   + " WHERE s.tbConfigurationItem_ID = ci.tbConfigurationItem_ID AND c.discriminator = " + _filter.P(_discriminator) + ")";
        }

        private static string AttributeOf(CaseQueryFilter _filter, Dictionary<long, string> _descriptions)
        {
            // Only the dictionary values, the template business ids, are used and the keys are
            // ignored; a null dictionary gives an empty array, for which ANY matches nothing and
            // the column is NULL.
            string[] templates = _descriptions != null ? new List<string>(_descriptions.Values).ToArray() : new string[0];
            // min() returns a single value when several matching attributes exist on the header.
            return "(SELECT min(a.value) FROM tbCustomAttribute a JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID"
                   + " WHERE a.tbCustomAttributeHeader_ID = ci.tbCustomAttributeHeader_ID AND t.boCustomAttributeTemplateId = ANY(" + _filter.P(templates) + "))";
        }

        #endregion
    }
}
