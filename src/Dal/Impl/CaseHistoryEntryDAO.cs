/*
 * Loads and saves history entries of support cases and builds report tables from them. The
 * single-case lookups filter tbCaseHistoryEntry by case and by the field column, which holds the
 * entry kind. The two raw-data exports share the From joins and the Filter helper, so the counts
 * and the detail rows cover the same categories, mandator, private setting and period. The
 * first-level solution rate works on the cases instead, filtering by closing date and the presence
 * of a level change. In all of them the arguments fill @p0, @p1 and so on in the order given.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseHistoryEntryDAO : AbstractDAO, ICaseHistoryEntryDAO
    {
        public CaseHistoryEntry LoadById(long _id)
        {
            return LoadById<CaseHistoryEntry>(_id);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when no entry matches.
        /// </summary>
        public CaseHistoryEntry LoadNewestCaseHistoryEntryByCaseCaseHistoryEntryTypeAndChangeText(Case _case, string _caseHistoryEntryType, string _changeText)
        {
            // Sorting newest first and keeping one row picks the latest match. The id DESC
            // tie-break means that of two entries with the same timestamp, the later inserted one
            // wins.
            return LoadSingle<CaseHistoryEntry>("SELECT * FROM tbCaseHistoryEntry WHERE tbSupportCase_ID = @p0 AND field = @p1 AND changeText = @p2"
                                                + " ORDER BY dateCreated DESC, tbCaseHistoryEntry_ID DESC LIMIT 1", _case, _caseHistoryEntryType, _changeText);
        }

        public void Save(CaseHistoryEntry _caseHistoryEntry)
        {
            SaveObject(_caseHistoryEntry);
        }

        /// <summary>
        /// Oldest first, as the solution time calculation walks them in order.
        /// </summary>
        public IList LoadCaseHistoryEntriesByCaseAndCaseHistoryEntryType(Case _case, string _caseHistoryEntryType)
        {
            // The id after dateCreated gives entries with equal timestamps a stable order between
            // calls.
            return LoadCollection<CaseHistoryEntry>("SELECT * FROM tbCaseHistoryEntry WHERE tbSupportCase_ID = @p0 AND field = @p1 ORDER BY dateCreated, tbCaseHistoryEntry_ID",
                                                    _case, _caseHistoryEntryType);
        }

        /// <summary>
        /// The number of entries of each kind in the period.
        /// </summary>
        public DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryList, bool _privateCases, DateTime _startDate, DateTime _endDate,
                                          string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            // The period applies to the entry's dateCreated, not to the case's dates.
            CaseQueryFilter filter = Filter(_currentAndSubCategoryList, _privateCases, _startDate, _endDate, _mandator);
            // One row per entry kind: for example, five entries with field 'CaseHistory.Level' in
            // the period give one row ('CaseHistory.Level', 5).
            string sql = "SELECT h.field, COUNT(*) AS entryCount" + From + filter.Where + " GROUP BY h.field";
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "field", 0), filter.Values);
        }

        /// <summary>
        /// The closed cases of the period (as CaseDAO.GetCountOfClosedCases counts them) whose
        /// support level was changed at least once.
        /// </summary>
        public DataTable GetFirstLevelSolutionRate(IList _currentAndSubCategoryList, DateTime _startDate, DateTime _endDate, Mandator _mandator)
        {
            // Passing true to Scope takes private cases in as well. The period runs on
            // c.dateClosed. EXISTS keeps one row per case however many level entries the case has,
            // where a JOIN on the history would repeat the case.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryList, _mandator, true).Period("c.dateClosed", _startDate, _endDate)
                .Add("c.discriminator = 'I'").Add("c.caseStatus IN (3, 4)")
                .Add("EXISTS (SELECT 1 FROM tbCaseHistoryEntry h WHERE h.tbSupportCase_ID = c.tbSupportCase_ID AND h.field = 'CaseHistory.Level')");
            return Query("SELECT c.tbSupportCase_ID, c.boSupportCaseId FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                         + filter.Where, filter.Values);
        }

        /// <summary>
        /// The entries of the period, one row each.
        /// </summary>
        public DataTable GetRawDataExportDetail(SupportCategory _supportCategory, IList _currentAndSubCategoryList, bool _privateCases, DateTime _startDate, DateTime _endDate,
                                                string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            CaseQueryFilter filter = Filter(_currentAndSubCategoryList, _privateCases, _startDate, _endDate, _mandator);
            // The user join comes after the shared From and before the filter's conditions,
            // because every join has to precede the WHERE text. It is a LEFT JOIN, so entries
            // without a user keep their row.
            string sql = "SELECT c.boSupportCaseId, c.problemTitle, c.tbSupportCategory_ID, sc.boSupportCategoryId, h.tbCaseHistoryEntry_ID, h.dateCreated, h.field, h.changeText,"
                         + " h.changeTextFallback, u.loginName, u.firstName, u.lastName" + From + " LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// Inner joins drop entries whose case or category row is missing. This lets the filter
        /// refer to c and sc as well as h.
        /// </summary>
        private const string From = " FROM tbCaseHistoryEntry h JOIN tbSupportCase c ON c.tbSupportCase_ID = h.tbSupportCase_ID"
                                    + " JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID";

        /// <summary>
        /// Used by both raw-data exports, so they select the same entries.
        /// </summary>
        private static CaseQueryFilter Filter(IList _categories, bool _privateCases, DateTime _startDate, DateTime _endDate, Mandator _mandator)
        {
            return new CaseQueryFilter().Scope(_categories, _mandator, _privateCases).Period("h.dateCreated", _startDate, _endDate);
        }
    }
}
