/*
 * Stored change template holding a title, description, cause, urgency, priority, client and server
 * counts, several flags, and FK links to supervisor and processor users, a mandator and a change
 * category. Each field has a plain accessor tagged with a PersistentProperty column name, and the
 * four object links are virtual. Many members share names with Change, such as title, priority,
 * isPrivate, supervisorUser and changeCategory. cause, urgency and the counts have no counterpart
 * on Change, and this class copies nothing itself.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbChangeTemplate", "tbChangeTemplate_ID" ) ]
	public class ChangeTemplate : Persistent {
		/// <summary>
		/// The string fields start as string.Empty rather than null.
		/// </summary>
		private string _boChangeTemplateId = string.Empty;
		private string _title = string.Empty;
		private string _description = string.Empty;
		/// <summary>
		/// cause, urgency and priority are raw ints with no range check. Only _cause has an
		/// explicit 0, and the others rely on the language default of 0.
		/// </summary>
		private int _cause = 0;
		private bool _furtherPlanningRequired;
		private bool _isPrivate;
		private int _urgency;
		/// <summary>
		/// A priority of 0 to 3 matches the ChangePriority constants, but the setter accepts any
		/// int.
		/// </summary>
		private int _priority;
		private bool _isMalfunction;
		private bool _isCriticalPart;
		/// <summary>
		/// The client and server counts start at 0, and the setters store any int, including a
		/// negative one.
		/// </summary>
		private int _numberClients;
		private int _numberServers;
		/// <summary>
		/// Like the other bool fields here, this one starts false from the field default.
		/// </summary>
		private bool _isDowntimeRequired;
		/// <summary>
		/// The supervisor and processor links stay null until assigned, as do the mandator and
		/// category links.
		/// </summary>
		private User _supervisorUser;
		private User _processorUser;
		private Mandator _mandator;
		private ChangeCategory _changeCategory;

		[ PersistentProperty( "boChangeTemplateId" ) ]
		public string boChangeTemplateId {
			get {
				return this._boChangeTemplateId;
			}
			set {
				this._boChangeTemplateId = value;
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

		[ PersistentProperty( "description" ) ]
		public string description {
			get {
				return this._description;
			}
			set {
				this._description = value;
			}
		}

		[ PersistentProperty( "cause" ) ]
		public int cause {
			get {
				return this._cause;
			}
			set {
				this._cause = value;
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

		[ PersistentProperty( "urgency" ) ]
		public int urgency {
			get {
				return this._urgency;
			}
			set {
				this._urgency = value;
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

		[ PersistentProperty( "isMalfunction" ) ]
		public bool isMalfunction {
			get {
				return this._isMalfunction;
			}
			set {
				this._isMalfunction = value;
			}
		}

		[ PersistentProperty( "isCriticalPart" ) ]
		public bool isCriticalPart {
			get {
				return this._isCriticalPart;
			}
			set {
				this._isCriticalPart = value;
			}
		}

		[ PersistentProperty( "numberClients" ) ]
		public int numberClients {
			get {
				return this._numberClients;
			}
			set {
				this._numberClients = value;
			}
		}

		[ PersistentProperty( "numberServers" ) ]
		public int numberServers {
			get {
				return this._numberServers;
			}
			set {
				this._numberServers = value;
			}
		}

		[ PersistentProperty( "isDowntimeRequired" ) ]
		public bool isDowntimeRequired {
			get {
				return this._isDowntimeRequired;
			}
			set {
				this._isDowntimeRequired = value;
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

		[ PersistentProperty( "tbMandator_ID", Type = PersistentProperty.FK ) ]
		virtual public Mandator mandator {
			get {
				return this._mandator;
			}
			set {
				this._mandator = value;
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

		public ChangeTemplate() {
		}
	}
}
