using System;
using System.Collections;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Methods to handle the Holidays.
	/// </summary>
	public interface IHolidayDAO
	{
		/// <summary>
		/// Checks whether holdiay exists for a given date.
		/// </summary>
		/// <param name="_dateTime"></param>
        /// <param name="_workingHourGroup"></param>
		/// <returns></returns>
		int HolidayCount(DateTime _dateTime, WorkingHourGroup _workingHourGroup);
        /// <summary>
        /// Loads all holidays.
        /// </summary>
        /// <param name="_sortColumn">Column to sort on.</param>
        /// <param name="_sortOrder">Order to sort (ASC, DESC).</param>
        /// <param name="_workingHourGroup"></param>
        /// <returns>A collection of all holidays.</returns>
        IList LoadHolidays(string _sortColumn, string _sortOrder, WorkingHourGroup _workingHourGroup);
        /// <summary>
        /// Loads a holiday by a given Id.
        /// </summary>
        /// <param name="_holidayID">The holiday id of the holiday instance to be loaded.</param>
        /// <returns>the holidayinstance</returns>
        Holiday LoadHolidayById(long _holidayID);
        /// <summary>
        /// Saves a given holiday to the database.
        /// </summary>
        /// <param name="_holiday"></param>
        void SaveHoliday(Holiday _holiday);
        /// <summary>
        /// Deletes a given holiday.
        /// </summary>
        /// <param name="_holiday"></param>
        void DeleteHoliday(Holiday _holiday);
	}
}
