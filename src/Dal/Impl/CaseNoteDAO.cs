/*
 * Loads, saves and deletes case notes and builds the raw-data export of notes. The export narrows
 * the cases through CaseQueryFilter and adds a condition for private notes only when those are not
 * wanted. It then joins case, category and user, and lets the filter append the WHERE text and the
 * sort.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseNoteDAO : AbstractDAO, ICaseNoteDAO
    {
        public CaseNote LoadById(long _id)
        {
            return LoadById<CaseNote>(_id);
        }

        public void Save(CaseNote _caseNote)
        {
            SaveObject(_caseNote);
        }

        public void Delete(CaseNote _caseNote)
        {
            DeleteObject(_caseNote);
        }

        public IList LoadCaseNotesByCase(Case _case)
        {
            return LoadCollection<CaseNote>("SELECT * FROM tbCaseNote WHERE tbSupportCase_ID = @p0 ORDER BY dateCreated", _case);
        }

        /// <summary>
        /// The notes of the cases of the categories, mandator and period (by the note's date);
        /// private cases and private notes only when asked for.
        /// </summary>
        public DataTable LoadRawDataExport(SupportCategory _currentCategory, IList _currentAndSubCategoryList, bool _searchPrivateCases, bool _searchPrivateNotes,
                                           DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, Hashtable _treeBranches, bool _prepareForGUI, Mandator _mandator)
        {
            // The period applies to the note's dateCreated, so a note written in the period is
            // included even if its case was opened earlier.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryList, _mandator, _searchPrivateCases).Period("n.dateCreated", _startDate, _endDate);
            // Must run before filter.Where is read below, or the condition would be missing from
            // the query.
            if (!_searchPrivateNotes) filter.Add("n.isPrivate = false");
            // Inner joins to case and category drop notes whose case or category row is missing.
            // The user is LEFT JOINed, so notes without a user stay.
            string sql = "SELECT c.boSupportCaseId, c.problemTitle, c.tbSupportCategory_ID, sc.boSupportCategoryId, n.tbCaseNote_ID, n.boCaseNoteId, n.dateCreated, n.noteText, n.isPrivate, u.loginName, u.firstName, u.lastName"
                         + " FROM tbCaseNote n JOIN tbSupportCase c ON c.tbSupportCase_ID = n.tbSupportCase_ID JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                         + " LEFT JOIN tbUser u ON u.tbUser_ID = n.tbUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }
    }
}
