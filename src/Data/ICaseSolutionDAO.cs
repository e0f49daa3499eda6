/*
 * Declares case solution access: load by id, list for one case, save, and a raw export DataTable.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseSolution.
    /// </summary>
    public interface ICaseSolutionDAO
    {
        Domain.CaseSolution LoadById(long _id);

        System.Collections.IList LoadCaseSolutionsByCase(Domain.Case _case);

        void Save(Domain.CaseSolution _caseSolution);

        /// <summary>
        /// Takes the same nine parameters in the same order as
        /// ICaseHistoryEntryDAO.GetRawDataExport.
        /// </summary>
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
    }
}
