/*
 * Stored history entry for a configuration item: a change text with a fallback text, a creation
 * date, a field name, and FK links to the item, a task, a user and a substitute user. The
 * HISTORY_CI_ constants are dotted key strings, one per kind of event, and no member of this class
 * reads them. Each property is a plain accessor tagged with its PersistentProperty column name.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbConfigurationItemHistoryEntry", "tbConfigurationItemHistoryEntry_ID" ) ]
	public class ConfigurationItemHistoryEntry : Persistent {
		public const string HISTORY_CI_CREATED = "ConfigurationItemHistory.Created";
		public const string HISTORY_CI_PARENTOF = "ConfigurationItemHistory.ParentOf";
		public const string HISTORY_CI_CHILDOF = "ConfigurationItemHistory.ChildOf";
		public const string HISTORY_CI_STATUS_CHANGED = "ConfigurationItemHistory.Status";
		public const string HISTORY_CI_SAVED = "ConfigurationItemHistory.Saved";
		/// <summary>
		/// For tasks, companies, service calls, attachments and SlaPosition, the keys nest a
		/// further segment, as in ConfigurationItemHistory.Task.Complete. The user pair sits
		/// directly under the prefix as Assigned and UnAssigned.
		/// </summary>
		public const string HISTORY_CI_TASK_COMPLETE = "ConfigurationItemHistory.Task.Complete";
		public const string HISTORY_CI_TASK_DELETED = "ConfigurationItemHistory.Task.Deleted";
		public const string HISTORY_CI_USER_ASSIGNED = "ConfigurationItemHistory.Assigned";
		public const string HISTORY_CI_USER_UNASSIGNED = "ConfigurationItemHistory.UnAssigned";
		public const string HISTORY_CI_COMPANY_ASSIGNED = "ConfigurationItemHistory.Company.Assigned";
		public const string HISTORY_CI_COMPANY_UNASSIGNED = "ConfigurationItemHistory.Company.UnAssigned";
		public const string HISTORY_CI_SERVICE_CALL_CREATED = "ConfigurationItemHistory.ServiceCall.Created";
		public const string HISTORY_CI_ATTACHMENT_ADDED = "ConfigurationItemHistory.Attachment.Added";
		/// <summary>
		/// The constant is named DELETED, but its string ends in Removed, so code that matches
		/// stored text must use the string, not the constant's name.
		/// </summary>
		public const string HISTORY_CI_ATTACHMENT_DELETED = "ConfigurationItemHistory.Attachment.Removed";
		public const string HISTORY_CI_SLAPOSITION_ASSIGNED = "ConfigurationItemHistory.SlaPosition.Assigned";
		public const string HISTORY_CI_SLAPOSITION_UNASSIGNED = "ConfigurationItemHistory.SlaPosition.UnAssigned";

		private string _boConfigurationItemHistoryEntryId = string.Empty;
		private string _changeText = string.Empty;
		/// <summary>
		/// changeText and changeTextFallback are separate strings, both empty until set, and the
		/// class does not fill one from the other.
		/// </summary>
		private string _changeTextFallback = string.Empty;
		private DateTime _dateCreated = DateTime.MinValue;
		/// <summary>
		/// A free string for a field name, empty by default and not checked.
		/// </summary>
		private string _field = string.Empty;
		private ConfigurationItem _configurationItem;
		/// <summary>
		/// Task is not System.Threading.Tasks.Task, which this file does not import.
		/// </summary>
		private Task _task;
		private User _user;
		/// <summary>
		/// A second User link, held apart from user in its own column. Either link may be null.
		/// </summary>
		private User _substituteUser;

		[ PersistentProperty( "boConfigurationItemHistoryEntryId" ) ]
		public string boConfigurationItemHistoryEntryId {
			get {
				return this._boConfigurationItemHistoryEntryId;
			}
			set {
				this._boConfigurationItemHistoryEntryId = value;
			}
		}

		[ PersistentProperty( "changeText" ) ]
		public string changeText {
			get {
				return this._changeText;
			}
			set {
				this._changeText = value;
			}
		}

		[ PersistentProperty( "changeTextFallback" ) ]
		public string changeTextFallback {
			get {
				return this._changeTextFallback;
			}
			set {
				this._changeTextFallback = value;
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

		[ PersistentProperty( "field" ) ]
		public string field {
			get {
				return this._field;
			}
			set {
				this._field = value;
			}
		}

		[ PersistentProperty( "tbConfigurationItem_ID", Type = PersistentProperty.FK ) ]
		virtual public ConfigurationItem configurationItem {
			get {
				return this._configurationItem;
			}
			set {
				this._configurationItem = value;
			}
		}

		[ PersistentProperty( "tbTask_ID", Type = PersistentProperty.FK ) ]
		virtual public Task task {
			get {
				return this._task;
			}
			set {
				this._task = value;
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

		[ PersistentProperty( "tbSubstituteUser_ID", Type = PersistentProperty.FK ) ]
		virtual public User substituteUser {
			get {
				return this._substituteUser;
			}
			set {
				this._substituteUser = value;
			}
		}

		public ConfigurationItemHistoryEntry() {
		}
	}
}
