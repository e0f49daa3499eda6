/*
 * Holds one support case record as plain fields behind properties. Each property is tagged with
 * the column it maps to in tbSupportCase, so the persistence layer in PersistenceSupport can read
 * and write it by attribute. Scalar columns carry text, int status codes, flags, counters and a
 * series of dates, while FK-tagged properties reference related customers, priorities, users, the
 * team and other entities. The discriminator column separates plain cases ("I") from Problem rows,
 * which share the same table and set "P" in their constructor. Five ArrayList properties carry no
 * column attribute and stay null until a caller assigns them.
 */
using System;
using System.Collections;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// A Support Case, stored in the support case table and distinguished
	/// from a Problem by its discriminator.
	/// </summary>
	[Serializable, PersistentClass("tbSupportCase", "tbSupportCase_ID")]
	public class Case : Persistent
	{
		/// <summary>
		/// Discriminator value for a plain case. Problem rows carry their own value in the same
		/// column, so code reading the shared table tells the two apart by this field.
		/// </summary>
		public const string DISCRIMINATOR_INCIDENT = "I";

		private string _boSupportCaseId = string.Empty;

		[PersistentProperty("boSupportCaseId")]
		public string boSupportCaseId
		{
			get	{ return _boSupportCaseId; }
			set	{ _boSupportCaseId = value; }
		}

		/// <summary>
		/// Starts as the incident code. Problem overwrites it in its constructor body, which runs
		/// after this initializer, so a new Case ends with "I" and a new Problem with "P".
		/// </summary>
		private string _discriminator = DISCRIMINATOR_INCIDENT;

		[PersistentProperty("discriminator")]
		public string discriminator
		{
			get	{ return _discriminator; }
			set	{ _discriminator = value; }
		}

		/// <summary>
		/// Status is an int code from ProblemStatus. A new case starts at Undefined (-1), not Open
		/// (0), until a caller sets it.
		/// </summary>
		private int _caseStatus = ProblemStatus.Undefined;

		[PersistentProperty("caseStatus")]
		public int caseStatus
		{
			get	{ return _caseStatus; }
			set	{ _caseStatus = value; }
		}

		/// <summary>
		/// communicationMode and replyType use the same CaseReplyType codes but start differently:
		/// this one at Online (3), replyType at Undefined (-1).
		/// </summary>
		private int _communicationMode = CaseReplyType.Online;

		[PersistentProperty("communicationMode")]
		public int communicationMode
		{
			get	{ return _communicationMode; }
			set	{ _communicationMode = value; }
		}

		/// <summary>
		/// Each date below starts at DateTime.MinValue rather than being nullable, so comparing
		/// against MinValue separates a date that was never assigned from a real one.
		/// </summary>
		private System.DateTime _dateCreated = System.DateTime.MinValue;

		[PersistentProperty("dateCreated")]
		public DateTime dateCreated
		{
			get	{ return _dateCreated; }
			set	{ _dateCreated = value; }
		}


		private System.DateTime _dateEscalationStart = System.DateTime.MinValue;

		[PersistentProperty("dateEscalationStart")]
		public DateTime dateEscalationStart
		{
			get	{ return _dateEscalationStart; }
			set	{ _dateEscalationStart = value; }
		}

		private System.DateTime _dateEscalationOverdue = System.DateTime.MinValue;

		[PersistentProperty("dateEscalationOverdue")]
		public DateTime dateEscalationOverdue
		{
			get	{ return _dateEscalationOverdue; }
			set	{ _dateEscalationOverdue = value; }
		}

		private System.DateTime _dateEscalationLevel1 = System.DateTime.MinValue;

		[PersistentProperty("dateEscalationLevel1")]
		public DateTime dateEscalationLevel1
		{
			get	{ return _dateEscalationLevel1; }
			set	{ _dateEscalationLevel1 = value; }
		}

		private System.DateTime _dateEscalationLevel2 = System.DateTime.MinValue;

		[PersistentProperty("dateEscalationLevel2")]
		public DateTime dateEscalationLevel2
		{
			get	{ return _dateEscalationLevel2; }
			set	{ _dateEscalationLevel2 = value; }
		}
		
		private System.DateTime _dateEscalationLevel2Mail = System.DateTime.MinValue;

		[PersistentProperty("dateEscalationLevel2Mail")]
		public DateTime dateEscalationLevel2Mail
		{
			get	{ return _dateEscalationLevel2Mail; }
			set	{ _dateEscalationLevel2Mail = value; }
		}		
	
		private System.DateTime _dateFirstResponse = System.DateTime.MinValue;

		[PersistentProperty("dateFirstResponse")]
		public DateTime dateFirstResponse
		{
			get	{ return _dateFirstResponse; }
			set	{ _dateFirstResponse = value; }
		}

		private System.DateTime _dateLastChanged = System.DateTime.MinValue;

		[PersistentProperty("dateLastChanged")]
		public DateTime dateLastChanged
		{
			get	{ return _dateLastChanged; }
			set	{ _dateLastChanged = value; }
		}

		private System.DateTime _dateMessaged = System.DateTime.MinValue;

		[PersistentProperty("dateMessaged")]
		public DateTime dateMessaged
		{
			get	{ return _dateMessaged; }
			set	{ _dateMessaged = value; }
		}

		private System.DateTime _dateSolved = System.DateTime.MinValue;

		[PersistentProperty("dateSolved")]
		public DateTime dateSolved
		{
			get	{ return _dateSolved; }
			set	{ _dateSolved = value; }
		}

		private System.DateTime _dateConsideredFinished = System.DateTime.MinValue;

		[PersistentProperty("dateConsideredFinished")]
		public DateTime dateConsideredFinished
		{
			get	{ return _dateConsideredFinished; }
			set	{ _dateConsideredFinished = value; }
		}

		private System.DateTime _dateClosed = System.DateTime.MinValue;

		[PersistentProperty("dateClosed")]
		public DateTime dateClosed
		{
			get	{ return _dateClosed; }
			set	{ _dateClosed = value; }
		}

		/// <summary>
		/// Starts at -1 through ProblemStatus.Undefined, the same starting code as caseStatus,
		/// though it is a separate column.
		/// </summary>
		private int _entrance = ProblemStatus.Undefined;

		[PersistentProperty("entrance")]
		public int entrance
		{
			get	{ return _entrance; }
			set	{ _entrance = value; }
		}

		/// <summary>
		/// Has no initializer, so a new case starts at escalation level 0. The counters and the
		/// reaction, solution and tracking times below also start at 0.
		/// </summary>
		private int _escalationLevel;

		[PersistentProperty("escalationLevel")]
		public int escalationLevel
		{
			get	{ return _escalationLevel; }
			set	{ _escalationLevel = value; }
		}

		private int _problemsRelatedCount;

		[PersistentProperty("problemsRelatedCount")]
		public int problemsRelatedCount
		{
			get	{ return _problemsRelatedCount; }
			set	{ _problemsRelatedCount = value; }
		}

		/// <summary>
		/// This flag and the other bool columns below default to false on a new case.
		/// </summary>
		private bool _isOverdue;

		[PersistentProperty("isOverdue")]
		public bool isOverdue
		{
			get	{ return _isOverdue; }
			set	{ _isOverdue = value; }
		}

		private bool _isPrivate;

		[PersistentProperty("isPrivate")]
		public bool isPrivate
		{
			get	{ return _isPrivate; }
			set	{ _isPrivate = value; }
		}

		private bool _messageCustomer;

		[PersistentProperty("messageCustomer")]
		public bool messageCustomer
		{
			get	{ return _messageCustomer; }
			set	{ _messageCustomer = value; }
		}

		private string _problemDescription = string.Empty;

		[PersistentProperty("problemDescription")]
		public string problemDescription
		{
			get	{ return _problemDescription; }
			set	{ _problemDescription = value; }
		}

		private string _problemTitle = string.Empty;

		[PersistentProperty("problemTitle")]
		public string problemTitle
		{
			get	{ return _problemTitle; }
			set	{ _problemTitle = value; }
		}

		private int _replyType = CaseReplyType.Undefined;

		[PersistentProperty("replyType")]
		public int replyType
		{
			get	{ return _replyType; }
			set	{ _replyType = value; }
		}

		/// <summary>
		/// The card number, PIN and secret key are plain string columns that start empty. Their
		/// accessors store and return the value unchanged.
		/// </summary>
		private string _pscCardNumber = string.Empty;

		[PersistentProperty("pscCardNumber")]
		public string pscCardNumber
		{
			get	{ return _pscCardNumber; }
			set	{ _pscCardNumber = value; }
		}

		private string _pscPin = string.Empty;

		[PersistentProperty("pscPin")]
		public string pscPin
		{
			get	{ return _pscPin; }
			set	{ _pscPin = value; }
		}

		private string _pollIdentificationParameter = string.Empty;

		[PersistentProperty("pollIdentificationParameter")]
		public string pollIdentificationParameter
		{
			get	{ return _pollIdentificationParameter; }
			set	{ _pollIdentificationParameter = value; }
		}

		/// <summary>
		/// pollMailSent is a bool, unlike SendPollMail further down, which is an int.
		/// </summary>
		private bool _pollMailSent = false;

		[PersistentProperty("pollMailSent")]
		public bool pollMailSent
		{
			get	{ return _pollMailSent; }
			set	{ _pollMailSent = value; }
		}

		private string _secretKey = string.Empty;

		[PersistentProperty("secretKey")]
		public string secretKey
		{
			get	{ return _secretKey; }
			set	{ _secretKey = value; }
		}

		private int _reactionTime;

		[PersistentProperty("reactionTime")]
		public int reactionTime
		{
			get	{ return _reactionTime; }
			set	{ _reactionTime = value; }
		}

		private int _solutionTime;

		[PersistentProperty("solutionTime")]
		public int solutionTime
		{
			get	{ return _solutionTime; }
			set	{ _solutionTime = value; }
		}

		private int _timeTrackingTotal;

		[PersistentProperty("timeTrackingTotal")]
		public int timeTrackingTotal
		{
			get	{ return _timeTrackingTotal; }
			set	{ _timeTrackingTotal = value; }
		}

		/// <summary>
		/// The properties from here on are mapped as foreign-key columns named after the referenced
		/// table's ID. Each starts null and is virtual, so a subclass can override the accessor.
		/// </summary>
		private Customer _customer;

		[PersistentProperty("tbCustomer_ID", Type = PersistentProperty.FK)]
		public virtual Customer customer
		{
			get	{ return _customer; }
			set	{ _customer = value; }
		}

		/// <summary>
		/// customer, customerDelivery and customerAssociate are independent columns. They may
		/// reference the same Customer or different ones, and nothing here links them.
		/// </summary>
		private Customer _customerDelivery;

		[PersistentProperty("tbCustomerDelivery_ID", Type = PersistentProperty.FK)]
		public virtual Customer customerDelivery
		{
			get	{ return _customerDelivery; }
			set	{ _customerDelivery = value; }
		}

		private Customer _customerAssociate;

		[PersistentProperty("tbCustomerAssociate_ID", Type = PersistentProperty.FK)]
		public virtual Customer customerAssociate
		{
			get	{ return _customerAssociate; }
			set	{ _customerAssociate = value; }
		}

		private CasePriority _priority;

		[PersistentProperty("tbPriority_ID", Type = PersistentProperty.FK)]
		public virtual CasePriority priority
		{
			get	{ return _priority; }
			set	{ _priority = value; }
		}

		/// <summary>
		/// priority and reactionTimePriority are separate CasePriority references and can point to
		/// different rows.
		/// </summary>
		private CasePriority _reactionTimePriority;

		[PersistentProperty("tbReactionTimePriority_ID", Type = PersistentProperty.FK)]
		public virtual CasePriority reactionTimePriority
		{
			get	{ return _reactionTimePriority; }
			set	{ _reactionTimePriority = value; }
		}

		private SupportCategory _supportCategory;

		[PersistentProperty("tbSupportCategory_ID", Type = PersistentProperty.FK)]
		public virtual SupportCategory supportCategory
		{
			get	{ return _supportCategory; }
			set	{ _supportCategory = value; }
		}

		private Locale _supportLocale;

		[PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
		public virtual Locale supportLocale
		{
			get	{ return _supportLocale; }
			set	{ _supportLocale = value; }
		}

		private SupportLevel _supportLevel;

		[PersistentProperty("tbSupportLevel_ID", Type = PersistentProperty.FK)]
		public virtual SupportLevel supportLevel
		{
			get	{ return _supportLevel; }
			set	{ _supportLevel = value; }
		}

		private User _user;

		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User user
		{
			get	{ return _user; }
			set	{ _user = value; }
		}
		
		/// <summary>
		/// user, lastUser, createdByUser and ownerUser are four independent User references.
		/// Nothing in this class keeps them consistent with one another.
		/// </summary>
		private User _lastUser;

		[PersistentProperty("tbLastUser_ID", Type = PersistentProperty.FK)]
		public virtual User lastUser
		{
			get	{ return _lastUser; }
			set	{ _lastUser = value; }
		}
		
		private User _createdByUser;

		[PersistentProperty("tbCreatedByUser_ID", Type = PersistentProperty.FK)]
		public virtual User createdByUser
		{
			get	{ return _createdByUser; }
			set	{ _createdByUser = value; }
		}
		
		private User _ownerUser;

		[PersistentProperty("tbOwnerUser_ID", Type = PersistentProperty.FK)]
		public virtual User ownerUser
		{
			get	{ return _ownerUser; }
			set	{ _ownerUser = value; }
		}

		private SupportTeam _supportTeam;

		[PersistentProperty("tbSupportTeam_ID", Type = PersistentProperty.FK)]
		public virtual SupportTeam supportTeam
		{
			get	{ return _supportTeam; }
			set	{ _supportTeam = value; }
		}

		private CustomAttributeHeader _customAttributeHeader;

		[PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
		public virtual CustomAttributeHeader customAttributeHeader
		{
			get	{ return _customAttributeHeader; }
			set	{ _customAttributeHeader = value; }
		}

		private TaskHeader _taskHeader;

		[PersistentProperty("tbTaskHeader_ID", Type = PersistentProperty.FK)]
		public virtual TaskHeader TaskHeader
		{
			get	{ return _taskHeader; }
			set	{ _taskHeader = value; }
		}
        /// <summary>
        /// An int column, not a bool, that starts at -1 on a new case.
        /// </summary>
        private int sendPollMail = -1;
        [PersistentProperty("sendPollMail")]
        public int SendPollMail
        {
            get { return sendPollMail; }
            set { sendPollMail = value; }
        }

		/// <summary>
		/// These collection properties have no PersistentProperty attribute, so the column mapping
		/// does not cover them. Each is null until assigned, and ArrayList holds untyped objects,
		/// so readers must cast the elements and check for null first.
		/// </summary>
		private ArrayList _caseSolutions;

		public ArrayList caseSolutions
		{
            get { return _caseSolutions; }
			set	{ _caseSolutions = value; }
		}

		private ArrayList _caseInvoices;

		public ArrayList caseInvoices
		{
            get { return _caseInvoices; }
			set	{ _caseInvoices = value; }
		}

		private ArrayList _caseNotes;

		public ArrayList caseNotes
		{
            get { return _caseNotes; }
			set	{ _caseNotes = value; }
		}

		private ArrayList _caseHistoryEntries;

		public ArrayList caseHistoryEntries
		{
            get { return _caseHistoryEntries; }
			set	{ _caseHistoryEntries = value; }
		}

		private ArrayList _caseAttachments;

		public ArrayList caseAttachments
		{
            get { return _caseAttachments; }
			set	{ _caseAttachments = value; }
		}
    }
}
