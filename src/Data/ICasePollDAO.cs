/*
 * Saves case polls, lists them for one case, and loads poll data for a raw export over a category,
 * its sub-categories, a date range and a mandator.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace CalsaVel.Data
{
    public interface ICasePollDAO
    {
        void Save(CalsaVel.Domain.CasePoll _casePoll);

        System.Collections.IList LoadCasePollsByCase(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Unlike several case exports, this takes no tree-branches Hashtable.
        /// </summary>
        DataTable LoadPollDataForRawExport(
            Domain.SupportCategory _activeSupportCategory,
            System.Collections.IList _currentAndSubCategoryList,
            bool _showPrivate,
            DateTime _startDate,
            DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            Domain.Mandator _mandator); 
    }
}
