/*
 * Persisted holiday: a name and a date tied to a WorkingHourGroup, with each property a plain
 * wrapper over its field.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbHoliday", "tbHoliday_ID")]
    public class Holiday : Persistent
    {
        #region Properties
        [PersistentProperty("holidayName")]
        public string holidayName
        {
            set { _holidayName = value; }
            get { return _holidayName; }
        }
        /// <summary>
        /// Keeps the full DateTime as given, so any time of day is stored too. A new Holiday reads
        /// DateTime.MinValue.
        /// </summary>
        [PersistentProperty("holidayDate")]
        public DateTime holidayDate
        {
            set { _holidayDate = value; }
            get { return _holidayDate; }
        }
        #endregion
        #region Associations
        /// <summary>
        /// Null until assigned, because _workingHourGroup has no initializer.
        /// </summary>
        [PersistentProperty("tbWorkingHourGroup_ID", Type = PersistentProperty.FK)]
        virtual public WorkingHourGroup workingHourGroup
        {
            get { return _workingHourGroup; }
            set { _workingHourGroup = value; }
        }
        #endregion
        #region Member variables
        private string _holidayName = string.Empty;
        private DateTime _holidayDate = DateTime.MinValue;
        private WorkingHourGroup _workingHourGroup;
        #endregion
    }
}
