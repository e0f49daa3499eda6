/*
 * Declares case note access: load by id, save, delete, list for one case, and a raw export
 * DataTable.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseNote.
    /// </summary>
    public interface ICaseNoteDAO
    {
        Domain.CaseNote LoadById(long _id);

        void Save(Domain.CaseNote _caseNote);

        void Delete(Domain.CaseNote _caseNote);

        System.Collections.IList LoadCaseNotesByCase(Domain.Case _case);

        /// <summary>
        /// Takes two separate private flags, one for private cases and one for private notes, so
        /// each can be set on its own, along with tree branches and a _prepareForGUI switch.
        /// </summary>
        DataTable LoadRawDataExport(
            Domain.SupportCategory _currentCategory,
            System.Collections.IList _currentAndSubCategoryList,
            bool _searchPrivateCases,
            bool _searchPrivateNotes,
            DateTime _startDate,
            DateTime _endDate,
            String _sortColumn,
            String _sortDirection,
            System.Collections.Hashtable _treeBranches,
            bool _prepareForGUI,
            Domain.Mandator _mandator);
    }
}
