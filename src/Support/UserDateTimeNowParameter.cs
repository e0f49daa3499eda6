/*
 * Supplies the current time in the current user's time zone; TimeZoneManager must be set before
 * GetValue is called.
 */
using System;

namespace CalsaVel.Support
{
    public class UserDateTimeNowParameter : ISearchParameter
    {
        public TimeZoneManager TimeZoneManager { get; set; }

        #region ISearchParameter Members

        public virtual object GetValue()
        {
            return this.TimeZoneManager.ConvertFromUTCToCurrentUserTimeZone(DateTime.UtcNow);
        }

        #endregion
    }
}
