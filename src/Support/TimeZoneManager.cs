/*
 * Converts dates between UTC and a numeric time zone code, taken either from the current user or
 * from a given Mandator, using a TimeZoneSource loaded lazily from an XML file under the
 * application path. GlobalSettings must be set before the first conversion or lookup, because
 * loading reads its physical path, and the current-user methods also need UserContextManager. Each
 * DateTime method treats DateTime.MinValue as "no date" and returns it unchanged. Each object
 * overload turns null or DBNull into an empty string; otherwise it converts the value, calls the
 * DateTime overload and formats the result.
 */
using System;
using TimeZoneSourceCode;
using log4net;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Support
{
    /// <summary>
    /// Manager containing bussine rules related to changing time based on user timezones.
    /// </summary>
    [Serializable]
    public class TimeZoneManager
    {
        /// <summary>
        /// Shared by all instances; the object overloads write values that fail conversion here.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(TimeZoneManager));

        #region Protected Properties
        protected readonly string tzsFileName = "TimeZoneSource.xml";
        private TimeZoneSourceCode.TimeZoneSource _tzs;

        /// <summary>
        /// Loads the source on first access and keeps it for this instance, so later calls reuse it
        /// instead of reading the file again.
        /// </summary>
        protected TimeZoneSource tzs
        {
            get
            {
                if (_tzs == null)
                {
                    _tzs = GetTimeZoneSource();
                }
                return _tzs;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Fabric method for creating TZS. Override this method in tests to avoid file sistem get possibility of second load.
        /// </summary>
        /// <returns>TimeZoneSource instance.</returns>
        protected virtual TimeZoneSource GetTimeZoneSource()
        {
            // Joins the application path and file name with a backslash; a null GlobalSettings
            // throws here on the first use of tzs.
            return new TimeZoneSource(globalSettings.physicalApplicationPath + "\\" + tzsFileName);
        }

        #endregion

        #region Properties
        // Global settings
        private IGlobalSettings globalSettings;
        public IGlobalSettings GlobalSettings
        {
            get
            { return globalSettings; }
            set
            { globalSettings = value; }
        }

        // User context manager
        private IUserContextManager userContextManager;
        public IUserContextManager UserContextManager
        {
            get
            { return userContextManager; }
            set
            { userContextManager = value; }
        }
        #endregion

        public KeyValuePair[] GetAllTimeZones()
        {
            return tzs.GetTimeZoneList();
        }

        public string GetTimeZone(int timeZoneCode)
        {
            return tzs.GetTimeZoneInfo(timeZoneCode).TimeZone_Name;
        }


        /// <summary>
        /// Example: DateTime.MinValue comes back as MinValue without touching the user context or
        /// the source. Any other value is relabelled as UTC before conversion, so an input with
        /// Kind Local or Unspecified is read as if it were UTC.
        /// </summary>
        public DateTime ConvertFromUTCToCurrentUserTimeZone(DateTime _utcDate)
        {
            DateTime userTime = DateTime.MinValue;
            if (_utcDate != DateTime.MinValue)
            {
                // The zone is read from the current user on every call, so a change of user
                // context takes effect without resetting this manager.
                int timeZoneCode = userContextManager.CurrentUser.timeZone;
                userTime = tzs.ConvertUtcToLocal(timeZoneCode, System.DateTime.SpecifyKind(_utcDate, DateTimeKind.Utc));
            }
            return userTime;
        }

        public DateTime ConvertFromCurrentUserTimeZoneToUTC(DateTime _localDate)
        {
            DateTime utcTime = DateTime.MinValue;
            if (_localDate != DateTime.MinValue)
            {
                int timeZoneCode = userContextManager.CurrentUser.timeZone;
                // SpecifyKind changes only the Kind label, not the clock value, so the caller's
                // wall-clock time is passed on as is.
                utcTime = tzs.ConvertLocalToUtc(timeZoneCode, System.DateTime.SpecifyKind(_localDate, DateTimeKind.Local));
            }
            return utcTime;
        }


        /// <summary>
        /// Accepts raw values such as database fields; null and DBNull give an empty string instead
        /// of a date.
        /// </summary>
        public string ConvertFromUTCToCurrentUserTimeZone(object _utcDate)
        {
            string result = String.Empty;
            if (_utcDate != null && _utcDate != DBNull.Value)
            {
                try
                {
                    result = ConvertFromUTCToCurrentUserTimeZone(Convert.ToDateTime(_utcDate)).ToString();
                }
                catch (InvalidCastException ex)
                {
                    // Only InvalidCastException is caught; it is logged with the value, and the
                    // result stays empty.
                    log.Error("Wrong date format provided: " + _utcDate.ToString(), ex);
                }
            }

            return result;
        }

        public string ConvertFromCurrentUserTimeZoneToUTC(object _localDate)
        {
            string result = String.Empty;
            if (_localDate != null && _localDate != DBNull.Value)
            {
                try
                {
                    result = ConvertFromCurrentUserTimeZoneToUTC(Convert.ToDateTime(_localDate)).ToString();
                }
                catch (InvalidCastException ex)
                {
                    log.Error("Wrong date format provided: " + _localDate.ToString(), ex);
                }
            }

            return result;
        }


        /// <summary>
        /// Same flow as the current-user version, but the zone comes from the given mandator. Being
        /// virtual, an override also changes what the object overload below returns.
        /// </summary>
        public virtual DateTime ConvertFromUTCToMandatorTimeZone(DateTime _utcDate, Mandator _mandator)
        {
            DateTime userTime = DateTime.MinValue;
            if (_utcDate != DateTime.MinValue)
            {
                int timeZoneCode = _mandator.timeZone;
                userTime = tzs.ConvertUtcToLocal(timeZoneCode, System.DateTime.SpecifyKind(_utcDate, DateTimeKind.Utc));
            }
            return userTime;
        }

        public virtual DateTime ConvertFromMandatorTimeZoneToUTC(DateTime _localDate, Mandator _mandator)
        {
            DateTime utcTime = DateTime.MinValue;
            if (_localDate != DateTime.MinValue)
            {
                int timeZoneCode = _mandator.timeZone;
                utcTime = tzs.ConvertLocalToUtc(timeZoneCode, System.DateTime.SpecifyKind(_localDate, DateTimeKind.Local));
            }
            return utcTime;
        }


        /// <summary>
        /// DateTime.ToString() follows the calling thread's current culture.
        /// </summary>
        public string ConvertFromUTCToMandatorTimeZone(object _utcDate, Mandator _mandator)
        {
            string result = String.Empty;
            if (_utcDate != null && _utcDate != DBNull.Value)
            {
                try
                {
                    result = ConvertFromUTCToMandatorTimeZone(Convert.ToDateTime(_utcDate), _mandator).ToString();
                }
                catch (InvalidCastException ex)
                {
                    log.Error("Wrong date format provided: " + _utcDate.ToString(), ex);
                }
            }

            return result;
        }

        public string ConvertFromMandatorTimeZoneToUTC(object _localDate, Mandator _mandator)
        {
            string result = String.Empty;
            if (_localDate != null && _localDate != DBNull.Value)
            {
                try
                {
                    result = ConvertFromMandatorTimeZoneToUTC(Convert.ToDateTime(_localDate), _mandator).ToString();
                }
                catch (InvalidCastException ex)
                {
                    log.Error("Wrong date format provided: " + _localDate.ToString(), ex);
                }
            }

            return result;
        }

    }
}
