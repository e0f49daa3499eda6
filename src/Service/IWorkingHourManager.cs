using System;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Date calculations use UTC inputs and skip weekends and holidays of the working hour group,
	/// using the default group when none is given.
	/// </summary>
	public interface IWorkingHourManager
	{
		#region Working Hour related methods

		/// <summary>
		/// Calculates the date difference in minutes between start and end date of the working hours.
		/// The calculation will take into account weekends and holidays.
		/// </summary>
		/// <param name="_utcStartDate">Start date of the corresponding case.</param>
		/// <param name="_utcEndDate">End date of the corresponding case (means in this case it is "now").</param>
        /// <param name="_workingHourGroup">If None is given the default is used.</param>
		/// <returns>Returns the date difference in minutes.</returns>
        int CalculateDateDiff(DateTime _utcStartDate, DateTime _utcEndDate, WorkingHourGroup _workingHourGroup);

		/// <summary>
		/// Calculates the end date of a case in a weekend aware enviroment.
		/// </summary>
		/// <param name="_utcStartDate">Creation date of the case.</param>
		/// <param name="_timeToConsider">Timeframe in which a case must be closed.</param>
        /// <param name="_workingHourGroup">If None is given the default is used.</param>
		/// <returns>End date of the case.</returns>
        DateTime CalculateEndDate(DateTime _utcStartDate, int _timeToConsider, WorkingHourGroup _workingHourGroup);

        /// <summary>
        /// This method is to check whether the current time is Working hour.
        /// </summary>
        /// <param name="_utcDateTime">Current time.</param>
        /// <param name="_workingHourGroup">If None is given the default is used.</param>
        /// <returns> returns true if _utcDateTime is a working hour.</returns>
        bool IsWorkingHour(DateTime _utcDateTime, WorkingHourGroup _workingHourGroup);

        /// <summary>
        /// Get all working hours in the users time zone in case of GlobalData used or organization is no longer at default.
        /// </summary>
        /// <param name="_workingHourGroup">If None is given the default is used.</param>
        IList GetAllWorkingHoursOfGroupInMandatorTimeZone(WorkingHourGroup _workingHourGroup);

        /// <summary>
        /// Gets all holidays.
        /// </summary>
        /// <param name="_workingHourGroup">If None is given the default is used.</param>
        IList GetHolidaysInMandatorTimeZone(String _sortColumn, String _sortOrder,
            WorkingHourGroup _workingHourGroup);
		#endregion

		#region CRUD Working Hour Methode
        /// <summary>
        /// Loads one working hour entry by id.
        /// </summary>
        WorkingHour GetWorkingHourById(long _id);
        /// <summary>
        /// Loads one holiday by id.
        /// </summary>
        Holiday GetHolidayById(long _id);
        void SaveWorkingHour(WorkingHour _workingHour);
        void SaveHoliday(Holiday _holiday);
	    /// <summary>
	    /// Removes a holiday; later date calculations no longer skip that day.
	    /// </summary>
	    void DeleteHoliday(Holiday _holiday);

        /// <summary>
        /// Unlike the other methods, takes local time and weekday and returns the working hour
        /// entry in effect then.
        /// </summary>
        WorkingHour GetCurrentWorkingHour(DateTime _localTime, DayOfWeek _localDayOfWeek, WorkingHourGroup _workingHourGroup);
		#endregion CRUD Working Hour Methode
	}
}
