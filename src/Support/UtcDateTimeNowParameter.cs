/*
 * Supplies the current UTC time each time GetValue is called.
 */
using System;

namespace CalsaVel.Support
{
    public class UtcDateTimeNowParameter : ISearchParameter
    {
        #region ISearchParameter Members

        public object GetValue()
        {
            return DateTime.UtcNow;
        }

        #endregion
    }
}
