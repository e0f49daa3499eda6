using System;
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseSolutionManager.
	/// </summary>
    public interface ICaseSolutionManager
    {
        /// <summary>
        /// Gets the case solutions by case.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        System.Collections.IList GetCaseSolutionsByCase(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Gets the case solutions by id.
        /// </summary>
        /// <param name="_id">The _id.</param>
        /// <returns></returns>
        CalsaVel.Domain.CaseSolution GetCaseSolutionById(Int64 _id);

        /// <summary>
        /// Saves the case solution.
        /// </summary>
        /// <param name="_caseSolution"></param>
        void SaveCaseSolution(CalsaVel.Domain.CaseSolution _caseSolution);

        /// <summary>
        /// Raw data export of case solutions, filtered by category and its sub categories, private
        /// flag, date range and mandator.
        /// </summary>
        DataTable GetRawDataExport(CalsaVel.Domain.SupportCategory _supportCategory,
                                    System.Collections.IList _currentAndSubCategoryList, 
                                    bool _privateCases, 
                                    DateTime _startDate, 
                                    DateTime _endDate, 
                                    string _sortColumn, 
                                    string _sortOrder, bool _prepareForGUI,
                                          CalsaVel.Domain.Mandator _mandator);

    }

}
