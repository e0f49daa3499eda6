/*
 * Returns midnight of the user's current local day, which may differ from the UTC date.
 */
using System;

namespace CalsaVel.Support
{
    public class UserDateTodayParameter : UserDateTimeNowParameter
    {
        public override object GetValue()
        {
            return ((DateTime)base.GetValue()).Date;
        }
    }
}
