/*
 * Keeps per-day unavailability entries of users in tbUserUnavailability. Single rows are saved and
 * deleted through SaveObject and DeleteObject. Lists are read by SQL and sorted by
 * unavailabilityDate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class UserUnavailabilityDAO : AbstractDAO, IUserUnavailabilityDAO
    {
        public IList GetUnavailability(long _userId)
        {
            // Same query as GetUnavailabilityDataTable, returned as mapped objects rather than raw
            // rows.
            return LoadCollection<UserUnavailability>("SELECT * FROM tbUserUnavailability WHERE tbUser_ID = @p0 ORDER BY unavailabilityDate", _userId);
        }

        public DataTable GetUnavailabilityDataTable(long _userId)
        {
            return Query("SELECT * FROM tbUserUnavailability WHERE tbUser_ID = @p0 ORDER BY unavailabilityDate", _userId);
        }

        public void SaveUnavailability(UserUnavailability _unavailability)
        {
            SaveObject(_unavailability);
        }

        public void DeleteUnavailability(long _userId)
        {
            throw new NotSupportedException();
        }

        public void Delete(UserUnavailability _userUnavailability)
        {
            DeleteObject(_userUnavailability);
        }

        /// <summary>
        /// The unavailability of the user on the day of the date.
        /// </summary>
        public UserUnavailability LoadUnavailability(long _userId, DateTime _date)
        {
            // The half-open range runs from that day's midnight to the next. For a date at 14:30,
            // an entry stored at 09:00 the same day still matches.
            return LoadSingle<UserUnavailability>("SELECT * FROM tbUserUnavailability WHERE tbUser_ID = @p0 AND unavailabilityDate >= @p1 AND unavailabilityDate < @p2",
                _userId, _date.Date, _date.Date.AddDays(1));
        }

        public IList LoadUnavailabilities(List<long> _userIds, DateTime _startDate, DateTime _endDate)
        {
            // Unlike LoadUnavailability, the end bound is inclusive and not cut to the day: an end
            // at 00:00 catches only that day's midnight entries. Rows are grouped by user, then by
            // date.
            return LoadCollection<UserUnavailability>("SELECT * FROM tbUserUnavailability WHERE tbUser_ID = ANY(@p0) AND unavailabilityDate >= @p1 AND unavailabilityDate <= @p2 ORDER BY tbUser_ID, unavailabilityDate",
                _userIds.ToArray(), _startDate, _endDate);
        }
    }
}
