/*
 * Static helpers that read the current time, join a date with a time of day, and compare or
 * subtract times.
 */
using System;

namespace CalsaVel.Support
{
    public class DateTimeUtils
    {
        public static DateTime SmallDateTimeUtcNow
        {
            get
            {
                DateTime dateTimeUTCNow = DateTime.UtcNow;
                // Rebuilds UTC now without seconds or fractions, so 10:42:37.5 becomes 10:42:00;
                // the constructor used sets no Kind, so the result's Kind is Unspecified.
                return new DateTime(dateTimeUTCNow.Year, dateTimeUTCNow.Month, dateTimeUTCNow.Day, dateTimeUTCNow.Hour,
                                    dateTimeUTCNow.Minute, 0);
            }
        }

        public static DateTime GetDefaultDateTime()
        {
            return DateTime.Now;
        }

        public static DateTime GetDefaultUtcDateTime()
        {
            return DateTime.UtcNow;
        }

        public static DateTime MergeDateAndTime(DateTime _date, DateTime _time)
        {
            // Takes the calendar date from _date and the hour, minute and second from _time;
            // milliseconds and Kind of both inputs are dropped.
            var mergeResult = new DateTime(_date.Year, _date.Month, _date.Day, _time.Hour, _time.Minute, _time.Second);
            return mergeResult;
        }

        public static decimal CalculateTimeDifference(DateTime _dateTimeA, DateTime _dateTimeB)
        {
            TimeSpan timeSpan = _dateTimeA.Subtract(_dateTimeB); //difference
            decimal retVal = Convert.ToDecimal(timeSpan.TotalHours);

            // The sign is removed so argument order doesn't matter: 08:00 and 10:30 give 2.5 hours
            // either way round.
            if (retVal < 0)
                retVal *= -1;

            return retVal;
        }

        public static int CompareTimeOfDay(DateTime _timeA, DateTime _timeB)
        {
            // Compares only the time of day and ignores the date; the result is negative, zero or
            // positive as with CompareTo.
            return _timeA.TimeOfDay.Ticks.CompareTo(_timeB.TimeOfDay.Ticks);
        }
    }
}
