/*
 * Stored change record made of text fields, creation, start and end dates, an int status and
 * priority, six flags for planning, privacy and notification, and seven object links to users, a
 * category, a mandator and a release. Every property is a plain backing-field accessor tagged with
 * a PersistentProperty column name. The seven links are marked FK and declared virtual, so a
 * subclass can override them. The class checks no value, so any rule that links its fields lies
 * outside it.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbChange", "tbChange_ID" ) ]
	public class Change : Persistent {
		private string _boChangeId = string.Empty;
		private string _description = string.Empty;
		private string _title = string.Empty;
		/// <summary>
		/// The three dates start at DateTime.MinValue, and nothing here orders dateStart against
		/// dateEnd.
		/// </summary>
		private DateTime _dateCreated = DateTime.MinValue;
		private DateTime _dateStart = DateTime.MinValue;
		private DateTime _dateEnd = DateTime.MinValue;
		/// <summary>
		/// Kept as a raw int. Its starting value of 0 is the value ChangeStatus names UNKNOWN, and
		/// the setter does not limit it to the ChangeStatus constants.
		/// </summary>
		private int _status = 0;
		/// <summary>
		/// Also a raw int. The starting value of 0 equals ChangePriority.Low, whose getName gives
		/// Low, while 3 would show as Urgent.
		/// </summary>
		private int _priority = 0;
		/// <summary>
		/// These six flags have no initializer, so each one starts false by the language's field
		/// default.
		/// </summary>
		private bool _furtherPlanningRequired;
		private bool _isPrivate;
		private bool _emailNotification;
		private bool _smsNotification;
		/// <summary>
		/// notifyAlways and notifyOnlyOverdue are stored separately, so both can be true at once,
		/// and the class does not choose between them.
		/// </summary>
		private bool _notifyAlways;
		private bool _notifyOnlyOverdue;
		/// <summary>
		/// Four separate User links fill four columns: tbUser_ID, tbCreatedByUser_ID,
		/// tbSupervisorUser_ID and tbProcessorUser_ID. They may point to the same user or stay
		/// null.
		/// </summary>
		private User _user;
		private User _createdByUser;
		private User _supervisorUser;
		private User _processorUser;
		private ChangeCategory _changeCategory;
		private Mandator _mandator;
		private Release _release;

		[ PersistentProperty( "boChangeId" ) ]
		public string boChangeId {
			get {
				return this._boChangeId;
			}
			set {
				this._boChangeId = value;
			}
		}

		[ PersistentProperty( "description" ) ]
		public string description {
			get {
				return this._description;
			}
			set {
				this._description = value;
			}
		}

		[ PersistentProperty( "title" ) ]
		public string title {
			get {
				return this._title;
			}
			set {
				this._title = value;
			}
		}

		[ PersistentProperty( "dateCreated" ) ]
		public DateTime dateCreated {
			get {
				return this._dateCreated;
			}
			set {
				this._dateCreated = value;
			}
		}

		[ PersistentProperty( "dateStart" ) ]
		public DateTime dateStart {
			get {
				return this._dateStart;
			}
			set {
				this._dateStart = value;
			}
		}

		[ PersistentProperty( "dateEnd" ) ]
		public DateTime dateEnd {
			get {
				return this._dateEnd;
			}
			set {
				this._dateEnd = value;
			}
		}

		[ PersistentProperty( "status" ) ]
		public int status {
			get {
				return this._status;
			}
			set {
				this._status = value;
			}
		}

		[ PersistentProperty( "priority" ) ]
		public int priority {
			get {
				return this._priority;
			}
			set {
				this._priority = value;
			}
		}

		[ PersistentProperty( "furtherPlanningRequired" ) ]
		public bool furtherPlanningRequired {
			get {
				return this._furtherPlanningRequired;
			}
			set {
				this._furtherPlanningRequired = value;
			}
		}

		[ PersistentProperty( "isPrivate" ) ]
		public bool isPrivate {
			get {
				return this._isPrivate;
			}
			set {
				this._isPrivate = value;
			}
		}

		[ PersistentProperty( "emailNotification" ) ]
		public bool emailNotification {
			get {
				return this._emailNotification;
			}
			set {
				this._emailNotification = value;
			}
		}

		[ PersistentProperty( "smsNotification" ) ]
		public bool smsNotification {
			get {
				return this._smsNotification;
			}
			set {
				this._smsNotification = value;
			}
		}

		[ PersistentProperty( "notifyAlways" ) ]
		public bool notifyAlways {
			get {
				return this._notifyAlways;
			}
			set {
				this._notifyAlways = value;
			}
		}

		[ PersistentProperty( "notifyOnlyOverdue" ) ]
		public bool notifyOnlyOverdue {
			get {
				return this._notifyOnlyOverdue;
			}
			set {
				this._notifyOnlyOverdue = value;
			}
		}

		[ PersistentProperty( "tbUser_ID", Type = PersistentProperty.FK ) ]
		virtual public User user {
			get {
				return this._user;
			}
			set {
				this._user = value;
			}
		}

		[ PersistentProperty( "tbCreatedByUser_ID", Type = PersistentProperty.FK ) ]
		virtual public User createdByUser {
			get {
				return this._createdByUser;
			}
			set {
				this._createdByUser = value;
			}
		}

		[ PersistentProperty( "tbSupervisorUser_ID", Type = PersistentProperty.FK ) ]
		virtual public User supervisorUser {
			get {
				return this._supervisorUser;
			}
			set {
				this._supervisorUser = value;
			}
		}

		[ PersistentProperty( "tbProcessorUser_ID", Type = PersistentProperty.FK ) ]
		virtual public User processorUser {
			get {
				return this._processorUser;
			}
			set {
				this._processorUser = value;
			}
		}

		[ PersistentProperty( "tbChangeCategory_ID", Type = PersistentProperty.FK ) ]
		virtual public ChangeCategory changeCategory {
			get {
				return this._changeCategory;
			}
			set {
				this._changeCategory = value;
			}
		}

		[ PersistentProperty( "tbMandator_ID", Type =  PersistentProperty.FK ) ]
		virtual public Mandator mandator {
			get {
				return this._mandator;
			}
			set {
				this._mandator = value;
			}
		}

		/// <summary>
		/// Unlike the other links, this property's name is capitalised as Release, the same as its
		/// type.
		/// </summary>
		[ PersistentProperty( "tbRelease_ID", Type =  PersistentProperty.FK ) ]
		virtual public Release Release {
			get {
				return this._release;
			}
			set {
				this._release = value;
			}
		}

		public Change() {
		}
	}
}
