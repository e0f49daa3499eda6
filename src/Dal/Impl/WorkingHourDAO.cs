using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Working hours keep their times on 1900-01-01 (an end at midnight on 1900-01-02, see
    /// WorkingHourManager.SaveWorkingHour); the weekday is the name of the DayOfWeek.
    /// </summary>
    public class WorkingHourDAO : AbstractDAO, IWorkingHourDAO
    {
        public int ValidWorkingHourCount(WorkingHourGroup _workingHourGroup)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbWorkingHour WHERE tbWorkingHourGroup_ID = @p0 AND endTime > beginTime", _workingHourGroup));
        }

        /// <summary>
        /// The block of that weekday that the time of day lies in or, failing that, the next one
        /// that day; EmptyResultDataAccessException when no block ends after that time.
        /// </summary>
        public WorkingHour LoadCurrentWorkingHour(DateTime _localTime, DayOfWeek _localDayOfWeek, WorkingHourGroup _workingHourGroup)
        {
            DateTime timeOfDay = new DateTime(1900, 1, 1, _localTime.Hour, _localTime.Minute, 0);
            IList workingHours = LoadCollection<WorkingHour>("SELECT * FROM tbWorkingHour WHERE tbWorkingHourGroup_ID = @p0 AND weekday = @p1 AND endTime > @p2 ORDER BY beginTime LIMIT 1",
                _workingHourGroup, _localDayOfWeek.ToString(), timeOfDay);
            if (workingHours.Count == 0) throw new Spring.Dao.EmptyResultDataAccessException("No working hour on " + _localDayOfWeek + " after " + timeOfDay.ToShortTimeString());
            return (WorkingHour)workingHours[0];
        }

        public void SaveWorkingHour(WorkingHour _workingHour)
        {
            SaveObject(_workingHour);
        }

        public WorkingHour LoadWorkingHourById(long _id)
        {
            return LoadById<WorkingHour>(_id);
        }

        public IList LoadWorkingHoursOfGroup(WorkingHourGroup _workingHourGroup, string _orderColumn, string _orderDirection)
        {
            return LoadCollection<WorkingHour>("SELECT * FROM tbWorkingHour WHERE tbWorkingHourGroup_ID = @p0" + UsersSortClause.OrderBy(_orderColumn, _orderDirection, "tbWorkingHour_ID"), _workingHourGroup);
        }
    }
}
