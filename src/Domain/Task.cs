/*
 * Holds one task row as a plain data object. The class attribute binds it to table tbTask with key
 * column tbTask_ID, and each property carries a PersistentProperty attribute that names its
 * column. Scalar fields start at empty strings, zero, false or DateTime.MinValue. The User,
 * ConfigurationItem, TaskHeader and Mandator references are marked as foreign-key columns and
 * start as null. No member checks or links values; every setter only stores what it is given.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Domain class Task
    /// </summary>
    [Serializable()]
    [PersistentClass("tbTask", "tbTask_ID")]
    public class Task : Persistent
    {
        /// <summary>
        /// Leaves all values at their field initializers; because the base constructor runs first,
        /// subclasses such as TechnicianAppointment can then replace discriminator and status in
        /// their own constructors.
        /// </summary>
        public Task()
        {
        }

        /// <summary>
        /// States written into the status of appointments whose planning was disturbed; the
        /// values are TaskStatus codes.
        /// </summary>
        public enum AppointmentCreatingState
        {
            /// <summary>
            /// This value equals TaskStatus.cancelled, so an appointment written with this state
            /// stores the same status code as a cancelled task and cannot be told apart from one by
            /// that code alone.
            /// </summary>
            ACSNoCalculationPossible = TaskStatus.cancelled
        }

        /// <summary>
        /// Starts as an empty string rather than null, like every other backed string field in this
        /// class.
        /// </summary>
        private string _boTaskId = string.Empty;
        [PersistentProperty("boTaskId")]
        public string boTaskId
        {
            get { return _boTaskId; }
            set { _boTaskId = value; }
        }

        /// <summary>
        /// Title is the only string property without an initializer, so it starts as null while the
        /// other strings start empty.
        /// </summary>
        [PersistentProperty("title")]
        public string Title { get; set; }

        private string _description = string.Empty;
        [PersistentProperty("description")]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Defaults to "u". TechnicianAppointment maps to the same table tbTask and sets "t", so
        /// this column is what distinguishes the two kinds of row there.
        /// </summary>
        private string _discriminator = "u";
        [PersistentProperty("discriminator")]
        public string discriminator
        {
            get { return _discriminator; }
            set { _discriminator = value; }
        }

        private string _comment = string.Empty;
        [PersistentProperty("comment")]
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// A plain integer code that defaults to 0. TechnicianAppointment sets 6 in its
        /// constructor, and the setter accepts any value without a range check.
        /// </summary>
        private int _status;
        [PersistentProperty("status")]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// DateTime is a value type, so DateTime.MinValue is the default instead of null; the same
        /// holds for the other five date fields.
        /// </summary>
        private DateTime _dateStart = DateTime.MinValue;
        [PersistentProperty("dateStart")]
        public DateTime dateStart
        {
            get { return _dateStart; }
            set { _dateStart = value; }
        }

        private DateTime _dateEnd = DateTime.MinValue;
        [PersistentProperty("dateEnd")]
        public DateTime dateEnd
        {
            get { return _dateEnd; }
            set { _dateEnd = value; }
        }

        /// <summary>
        /// The numbered start and end pairs are independent columns, and nothing here keeps a start
        /// before its end or ties one pair to another.
        /// </summary>
        private DateTime _dateStart2 = DateTime.MinValue;
        [PersistentProperty("dateStart2")]
        public DateTime dateStart2
        {
            get { return _dateStart2; }
            set { _dateStart2 = value; }
        }

        private DateTime _dateEnd2 = DateTime.MinValue;
        [PersistentProperty("dateEnd2")]
        public DateTime dateEnd2
        {
            get { return _dateEnd2; }
            set { _dateEnd2 = value; }
        }

        private DateTime _dateStart3 = DateTime.MinValue;
        [PersistentProperty("dateStart3")]
        public DateTime dateStart3
        {
            get { return _dateStart3; }
            set { _dateStart3 = value; }
        }

        private DateTime _dateEnd3 = DateTime.MinValue;
        [PersistentProperty("dateEnd3")]
        public DateTime dateEnd3
        {
            get { return _dateEnd3; }
            set { _dateEnd3 = value; }
        }

        private bool _emailNotification;
        [PersistentProperty("emailNotification")]
        public bool emailNotification
        {
            get { return _emailNotification; }
            set { _emailNotification = value; }
        }

        private bool _smsNotification;
        [PersistentProperty("smsNotification")]
        public bool smsNotification
        {
            get { return _smsNotification; }
            set { _smsNotification = value; }
        }

        private bool _includeInDowntimeCalculations;
        [PersistentProperty("includeInDowntimeCalculations")]
        public bool includeInDowntimeCalculations
        {
            get { return _includeInDowntimeCalculations; }
            set { _includeInDowntimeCalculations = value; }
        }

        private bool _isPrivate;
        [PersistentProperty("isPrivate")]
        public bool isPrivate
        {
            get { return _isPrivate; }
            set { _isPrivate = value; }
        }

        /// <summary>
        /// Only stores the flag; no setter in this class reads it.
        /// </summary>
        private bool _isLocked;
        [PersistentProperty("isLocked")]
        public bool isLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                _isLocked = value;
            }
        }

        private string _externalTicketId = string.Empty;
        [PersistentProperty("externalTicketId")]
        public string externalTicketId
        {
            get { return _externalTicketId; }
            set { _externalTicketId = value; }
        }

        private string _externalLastStatus = string.Empty;
        [PersistentProperty("externalLastStatus")]
        public string externalLastStatus
        {
            get { return _externalLastStatus; }
            set { _externalLastStatus = value; }
        }

        /// <summary>
        /// Convert.ToDecimal(0) yields 0m, which is the same as the decimal default.
        /// </summary>
        private decimal _accountingHours = Convert.ToDecimal(0);
        [PersistentProperty("accountingHours")]
        public decimal accountingHours
        {
            get { return _accountingHours; }
            set { _accountingHours = value; }
        }

        private string _taskAccountingInfo = string.Empty;
        [PersistentProperty("taskAccountingInfo")]
        public string taskAccountingInfo
        {
            get { return _taskAccountingInfo; }
            set { _taskAccountingInfo = value; }
        }

        /// <summary>
        /// The foreign-key column holds the whole User object. The property is virtual, so a
        /// subclass can override its accessors.
        /// </summary>
        private User _user;
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// A second User reference in its own column, tbCreatedByUser_ID, with no link to user.
        /// </summary>
        private User _createdByUser;
        [PersistentProperty("tbCreatedByUser_ID", Type = PersistentProperty.FK)]
        public virtual User CreatedByUser
        {
            get { return _createdByUser; }
            set { _createdByUser = value; }
        }

        private ConfigurationItem _configurationItem;
        [PersistentProperty("tbConfigurationItem_ID", Type = PersistentProperty.FK)]
        public virtual ConfigurationItem configurationItem
        {
            get { return _configurationItem; }
            set { _configurationItem = value; }
        }

        private TaskHeader _taskHeader;
        [PersistentProperty("tbTaskHeader_ID", Type = PersistentProperty.FK)]
        public virtual TaskHeader TaskHeader
        {
            get { return _taskHeader; }
            set { _taskHeader = value; }
        }

        private Mandator _mandator;
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator Mandator
        {
            get
            {
                return _mandator;
            }
            set
            {
                _mandator = value;
            }
        }
    }
}
