using System;
using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface defining methods for the TimeTrackingManager.
    /// </summary>
    public interface ITimeTrackingManager
    {
        /// <summary>
        /// Loads one time tracking entry by its database id.
        /// </summary>
        TimeTracking GetTimeTracking(long _id);

        /// <summary>
        /// Returns the raw data export for time tracking.
        /// </summary>
        /// <param name="_currentAndSubCategoryIdList"> List of the support teams ids.</param>
        /// <param name="_showPrivate"> Flag, whether to show support categories being private. </param>
        /// <param name="_startDate"> Start date.</param>
        /// <param name="_endDate"> End date.</param>
        /// <param name="_column"> column, which the sorting should get applied to.</param>
        /// <param name="_direction"> sorting direction.</param>
        /// <param name="_treeBranches">Support category tree to match user input (ids) to support teams (names).</param>
        DataTable GetRawDataExportTimeTracking(IList _currentAndSubCategoryIdList, bool _showPrivate,
            DateTime _startDate, DateTime _endDate, string _column, string _direction, Hashtable _treeBranches, bool _prepareForUI);

        /// <summary>
        /// Returns the time tracking rows booked on the given case as a table for display.
        /// </summary>
        DataTable GetTimeTrackingForCase(Case _supportCase);

        /// <summary>
        /// Computes a fresh total for the case from its entries rather than trusting a stored sum;
        /// the unit is not fixed by this contract.
        /// </summary>
        int CalculateNewTimeTrackingTotal(Case _supportCase);

        /// <summary>
        /// Saves a timeTracking to the database.
        /// </summary>
        /// <param name="_timeTracking">TimeTracking which should be saved.</param>
        void Save(TimeTracking _timeTracking);

        /// <summary>
        /// Deletes a timeTracking from the database.
        /// </summary>
        /// <param name="_timeTracking">TimeTracking which should be deleted.</param>
        void Delete(TimeTracking _timeTracking);
    }
}
