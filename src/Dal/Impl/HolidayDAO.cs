/*
 * Reads and writes the holidays of a working hour group in tbHoliday. Loads and counts are always
 * limited to one group, so the same date can be a holiday in one group and a working day in
 * another. Saving and deleting go through the inherited object methods.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class HolidayDAO : AbstractDAO, IHolidayDAO
    {
        /// <summary>
        /// Holidays are stored at midnight (WorkingHourManager.SaveHoliday), so the date is compared as it is.
        /// </summary>
        public int HolidayCount(DateTime _dateTime, WorkingHourGroup _workingHourGroup)
        {
            // A count of 0 means the date is not a holiday for that group.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbHoliday WHERE holidayDate = @p0 AND tbWorkingHourGroup_ID = @p1", _dateTime, _workingHourGroup));
        }

        public IList LoadHolidays(string _sortColumn, string _sortOrder, WorkingHourGroup _workingHourGroup)
        {
            return LoadCollection<Holiday>("SELECT * FROM tbHoliday WHERE tbWorkingHourGroup_ID = @p0" + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "holidayDate"), _workingHourGroup);
        }

        public Holiday LoadHolidayById(long _holidayID)
        {
            return LoadById<Holiday>(_holidayID);
        }

        public void SaveHoliday(Holiday _holiday)
        {
            SaveObject(_holiday);
        }

        public void DeleteHoliday(Holiday _holiday)
        {
            DeleteObject(_holiday);
        }
    }
}
