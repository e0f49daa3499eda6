/*
 * Declares access to case history entries: load by id, find the newest entry matching a case, an
 * entry type and a change text, save, list by case and type, and three report queries that return
 * DataTables. The entry type is passed as a string, not as an enum.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseHistoryEntry.
    /// </summary>
    public interface ICaseHistoryEntryDAO
    {
        Domain.CaseHistoryEntry LoadById(long _id);
        /// <summary>
        /// Matches on all three arguments and returns one entry, the newest of the matches.
        /// </summary>
        Domain.CaseHistoryEntry LoadNewestCaseHistoryEntryByCaseCaseHistoryEntryTypeAndChangeText(Domain.Case _case, string _caseHistoryEntryType, string _changeText);

        void Save(Domain.CaseHistoryEntry _caseHistoryEntry);

        System.Collections.IList LoadCaseHistoryEntriesByCaseAndCaseHistoryEntryType(Domain.Case _case, String _caseHistoryEntryType);

        DataTable GetRawDataExport(
            Domain.SupportCategory _supportCategory,
            System.Collections.IList _currentAndSubCategoryList,
            bool _privateCases,
            DateTime _startDate,
            DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            bool _prepareForGUI,
            Domain.Mandator _mandator);

        /// <summary>
        /// Unlike the two exports around it, this takes no category object, private flag or
        /// sorting; it takes only the category list, the date range and the mandator.
        /// </summary>
        System.Data.DataTable GetFirstLevelSolutionRate(
           System.Collections.IList _currentAndSubCategoryList,
           DateTime _startDate,
           DateTime _endDate,
           Domain.Mandator _mandator);
        /// <summary>
        /// Same nine parameters in the same order as GetRawDataExport, so both can be called with
        /// one set of arguments.
        /// </summary>
        System.Data.DataTable GetRawDataExportDetail(
            Domain.SupportCategory _supportCategory,
            System.Collections.IList _currentAndSubCategoryList,
            bool _privateCases,
            DateTime _startDate,
            DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            bool _prepareForGUI,
            Domain.Mandator _mandator);
    }
}
