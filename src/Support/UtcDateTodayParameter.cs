/*
 * Supplies midnight of the current UTC date, keeping DateTimeKind Utc.
 */
using System;

namespace CalsaVel.Support
{
    public class UtcDateTodayParameter : ISearchParameter
    {
        #region ISearchParameter Members

        public object GetValue()
        {
            return DateTime.UtcNow.Date;
        }

        #endregion
    }
}
