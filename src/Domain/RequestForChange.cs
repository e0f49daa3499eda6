/*
 * Persistent entity for table tbRequestForChange, keyed by tbRequestForChange_ID, holding a change
 * request's text, dates, numeric codes, notification flags and ten references to other entities.
 * Every public property wraps one private field and carries a PersistentProperty attribute naming
 * its column. The reference properties are marked as foreign keys and declared virtual, while the
 * scalar ones are not. The class has no logic of its own, so any rule that ties fields together
 * lives outside it.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for RequestForChange.
	/// </summary>
	[Serializable] 
	[PersistentClass("tbRequestForChange", "tbRequestForChange_ID")]
	public class RequestForChange : Persistent
	{
		/// <summary>
		/// String fields start as empty strings rather than null, so a freshly built request reads
		/// as blank text.
		/// </summary>
		private string _boRequestForChangeId = string.Empty;
		private string _title = string.Empty;
		private string _description = string.Empty;
        /// <summary>
        /// Plain int with no range check; a new instance holds 0 until it is set.
        /// </summary>
        private int _cause;
        /// <summary>
        /// DateTime is a value type and cannot be null, so every date here starts at
        /// DateTime.MinValue. Code that needs to tell an unset date from a real one must compare
        /// against MinValue.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        private DateTime _dateStart = DateTime.MinValue;
        private DateTime _dateEnd = DateTime.MinValue;
        /// <summary>
        /// Stored as a bare int; no enumeration or check in this class limits which values are
        /// accepted.
        /// </summary>
        private int _status;
        /// <summary>
        /// Boolean fields keep their default of false, so a new request has every flag off.
        /// </summary>
        private bool _furtherPlanningRequired;
        private bool _isPrivate;
        /// <summary>
        /// Urgency and priority are independent ints; nothing here derives one from the other or
        /// bounds them.
        /// </summary>
        private int _urgency;
        private int _priority;
        private bool _isMalfunction;
        private bool _isCriticalPart;
        /// <summary>
        /// Counts are kept exactly as given, because the setters do no validation.
        /// </summary>
        private int _numberClients;
        private int _numberServers;
        private bool _isDowntimeRequired;
        /// <summary>
        /// The planned window and the malfunction window are separate begin/end pairs, each
        /// starting at MinValue. No code here checks that an end follows its begin.
        /// </summary>
        private DateTime _datePlannedBegin = DateTime.MinValue;
        private DateTime _datePlannedEnd = DateTime.MinValue;
        private DateTime _dateMalfunctionBegin = DateTime.MinValue;
        private DateTime _dateMalfunctionEnd = DateTime.MinValue;
        /// <summary>
        /// The four notification flags are stored independently, and the class imposes no relation
        /// between them, for example between notifyAlways and notifyOnlyOverdue.
        /// </summary>
        private bool _emailNotification;
        private bool _smsNotification;
        private bool _notifyAlways;
        private bool _notifyOnlyOverdue;
        /// <summary>
        /// Four separate User references, each mapped to its own foreign-key column, so one request
        /// can point at up to four different users or at the same user in several roles.
        /// </summary>
        private User _user;
        private User _createdByUser;
        private User _supervisorUser;
        private User _processorUser;
        /// <summary>
        /// These remaining reference fields also start null until they are assigned.
        /// </summary>
        private ChangeCategory _changeCategory;
        private Mandator _mandator;
        private Case _case;
        private Change _change;
        private Release _release;
        private AttachmentHeader _attachmentHeader;

        /// <summary>
        /// Each attribute names its column explicitly; for the scalar properties the column name
        /// matches the lowercase property name.
        /// </summary>
        [PersistentProperty("boRequestForChangeId")]
		public string boRequestForChangeId
		{
			get { return _boRequestForChangeId; }
			set { _boRequestForChangeId = value; }
		}
		
		[PersistentProperty("title")]
		public string title
		{
			get { return _title; }
			set { _title = value; }
		}

		[PersistentProperty("description")]
		public string description
		{
			get { return _description; }
			set { _description = value; }
		}

        [PersistentProperty("cause")]
        public int cause
        {
            get { return _cause; }
            set { _cause = value; }
        }

        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        [PersistentProperty("dateStart")]
        public DateTime dateStart
        {
            get { return _dateStart; }
            set { _dateStart = value; }
        }

        [PersistentProperty("dateEnd")]
        public DateTime dateEnd
        {
            get { return _dateEnd; }
            set { _dateEnd = value; }
        }

        [PersistentProperty("status")]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        [PersistentProperty("furtherPlanningRequired")]
        public bool furtherPlanningRequired
        {
            get { return _furtherPlanningRequired; }
            set { _furtherPlanningRequired = value; }
        }

        [PersistentProperty("isPrivate")]
        public bool isPrivate
        {
            get { return _isPrivate; }
            set { _isPrivate = value; }
        }

        [PersistentProperty("urgency")]
        public int urgency
        {
            get { return _urgency; }
            set { _urgency = value; }
        }

        [PersistentProperty("priority")]
        public int priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        [PersistentProperty("isMalfunction")]
        public bool isMalfunction
        {
            get { return _isMalfunction; }
            set { _isMalfunction = value; }
        }

        [PersistentProperty("isCriticalPart")]
        public bool isCriticalPart
        {
            get { return _isCriticalPart; }
            set { _isCriticalPart = value; }
        }

        [PersistentProperty("numberClients")]
        public int numberClients
        {
            get { return _numberClients; }
            set { _numberClients = value; }
        }

        [PersistentProperty("numberServers")]
        public int numberServers
        {
            get { return _numberServers; }
            set { _numberServers = value; }
        }

        [PersistentProperty("isDowntimeRequired")]
        public bool isDowntimeRequired
        {
            get { return _isDowntimeRequired; }
            set { _isDowntimeRequired = value; }
        }

        [PersistentProperty("datePlannedBegin")]
        public DateTime datePlannedBegin
        {
            get { return _datePlannedBegin; }
            set { _datePlannedBegin = value; }
        }

        [PersistentProperty("datePlannedEnd")]
        public DateTime datePlannedEnd
        {
            get { return _datePlannedEnd; }
            set { _datePlannedEnd = value; }
        }

        [PersistentProperty("dateMalfunctionBegin")]
        public DateTime dateMalfunctionBegin
        {
            get { return _dateMalfunctionBegin; }
            set { _dateMalfunctionBegin = value; }
        }

        [PersistentProperty("dateMalfunctionEnd")]
        public DateTime dateMalfunctionEnd
        {
            get { return _dateMalfunctionEnd; }
            set { _dateMalfunctionEnd = value; }
        }

        [PersistentProperty("emailNotification")]
        public bool emailNotification
        {
            get { return _emailNotification; }
            set { _emailNotification = value; }
        }

        [PersistentProperty("smsNotification")]
        public bool smsNotification
        {
            get { return _smsNotification; }
            set { _smsNotification = value; }
        }

        [PersistentProperty("notifyAlways")]
        public bool notifyAlways
        {
            get { return _notifyAlways; }
            set { _notifyAlways = value; }
        }

        [PersistentProperty("notifyOnlyOverdue")]
        public bool notifyOnlyOverdue
        {
            get { return _notifyOnlyOverdue; }
            set { _notifyOnlyOverdue = value; }
        }

        /// <summary>
        /// Type = PersistentProperty.FK marks tbUser_ID as a foreign-key column for the referenced
        /// User, unlike the scalar mappings above.
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }

        [PersistentProperty("tbCreatedByUser_ID", Type = PersistentProperty.FK)]
        public virtual User createdByUser
        {
            get { return _createdByUser; }
            set { _createdByUser = value; }
        }

        [PersistentProperty("tbSupervisorUser_ID", Type = PersistentProperty.FK)]
        public virtual User supervisorUser
        {
            get { return _supervisorUser; }
            set { _supervisorUser = value; }
        }

        [PersistentProperty("tbProcessorUser_ID", Type = PersistentProperty.FK)]
        public virtual User processorUser
        {
            get { return _processorUser; }
            set { _processorUser = value; }
        }

        [PersistentProperty("tbChangeCategory_ID", Type = PersistentProperty.FK)]
        public virtual ChangeCategory changeCategory
        {
            get { return _changeCategory; }
            set { _changeCategory = value; }
        }
		
		/// <summary>
		/// Maps to tbMandator_ID, the same column name that Classification and the support entities
		/// use for their Mandator reference.
		/// </summary>
		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator mandator
		{
			get { return _mandator; }
			set { _mandator = value; }
		}

        /// <summary>
        /// The column is tbSupportCase_ID, which is not derived from the property or type name
        /// Case, so column names cannot be guessed from property names.
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case Case
        {
            get { return _case; }
            set { _case = value; }
        }

        [PersistentProperty("tbChange_ID", Type = PersistentProperty.FK)]
        public virtual Change Change
        {
            get { return _change; }
            set { _change = value; }
        }

        [PersistentProperty("tbRelease_ID", Type = PersistentProperty.FK)]
        public virtual Release Release
        {
            get { return _release; }
            set { _release = value; }
        }

        /// <summary>
        /// Like the other references, this is null until set, and it is declared virtual so a
        /// subclass can override its accessors.
        /// </summary>
        [PersistentProperty("tbAttachmentHeader_ID", Type = PersistentProperty.FK)]
        public virtual AttachmentHeader AttachmentHeader
        {
            get { return _attachmentHeader; }
            set { _attachmentHeader = value; }
        }

    }
}
