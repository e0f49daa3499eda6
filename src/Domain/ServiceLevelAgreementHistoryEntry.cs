using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of the SLA history entry.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceLevelAgreementHistoryEntry", "tbServiceLevelAgreementHistoryEntry_ID")]
	public class ServiceLevelAgreementHistoryEntry : Persistent
	{
		#region Constants

		/// <summary>
		/// The SLA has been created.
		/// </summary>
		public const string HISTORY_SLA_CREATED = "SLA.Created";

		/// <summary>
		/// The SLA status has been changed.
		/// </summary>
		public const string HISTORY_SLA_STATUS_CHANGED = "SLA.StatusChanged";

		/// <summary>
		/// The SLA company has been changed.
		/// </summary>
		public const string HISTORY_SLA_COMPANY_CHANGED = "SLA.CompanyChanged";

		/// <summary>
		/// The SLA attachment has been added.
		/// </summary>
		public const string HISTORY_SLA_ATTACHMENT_ADDED = "SLA.AttachmentAdded";

		/// <summary>
		/// The SLA attachment has been removed.
		/// </summary>
		public const string HISTORY_SLA_ATTACHMENT_REMOVED = "SLA.AttachmentRemoved";

		/// <summary>
		/// The SLA start date has been changed.
		/// </summary>
		public const string HISTORY_SLA_STARTDATE_CHANGED = "SLA.StartDateChanged";

		/// <summary>
		/// The SLA end date has been changed.
		/// </summary>
		public const string HISTORY_SLA_ENDDATE_CHANGED = "SLA.EndDateChanged";

		/// <summary>
		/// The SLA external id has been changed.
		/// </summary>
		public const string HISTORY_SLA_EXTERNALID_CHANGED = "SLA.ExternalIdChanged";

		/// <summary>
		/// The SLA name has been changed.
		/// </summary>
		public const string HISTORY_SLA_NAME_CHANGED = "SLA.NameChanged";

		/// <summary>
		/// The SLA responsible has been assigned.
		/// </summary>
		public const string HISTORY_SLA_RESPONSIBLE_ASSIGNED = "SLA.ResponsibleAssigned";

		/// <summary>
		/// The SLA responsible has been unassigned.
		/// </summary>
		public const string HISTORY_SLA_RESPONSIBLE_UNASSIGNED = "SLA.ResponsibleUnassigned";

		/// <summary>
		/// The SLA reminder status has been changed.
		/// </summary>
		public const string HISTORY_SLA_REMINDER_STATUS_CHANGED = "SLA.ReminderStatusChanged";

		/// <summary>
		/// The SLA reminder days has been changed.
		/// </summary>
		public const string HISTORY_SLA_REMINDER_DAYS_CHANGED = "SLA.ReminderDaysChanged";

		/// <summary>
		/// The SLA position name has been changed.
		/// </summary>
		public const string HISTORY_SLAPOSITION_NAME_CHANGED = "SLAPOSITION.NameChanged";

		/// <summary>
		/// The SLA position has been created.
		/// </summary>
		public const string HISTORY_SLAPOSITION_CREATED = "SLAPOSITION.Created";

		/// <summary>
		/// The SLA position has been deleted.
		/// </summary>
		public const string HISTORY_SLAPOSITION_DELETED = "SLAPOSITION.Deleted";

		/// <summary>
		/// The SLA position priority has been changed.
		/// </summary>
		public const string HISTORY_SLAPOSITION_PRIORITY_CHANGED = "SLAPOSITION.PriorityChanged";

		/// <summary>
		/// The SLA position priority group has been changed.
		/// </summary>
		public const string HISTORY_SLAPOSITION_PRIORITY_GROUP_CHANGED = "SLAPOSITION.PriorityGroupChanged";

		/// <summary>
		/// The SLA position business object id has been changed.
		/// </summary>
		public const string HISTORY_SLAPOSITION_BOID_CHANGED = "SLAPOSITION.BoIdChanged";

		/// <summary>
		/// The SLA position CI has been added.
		/// </summary>
		public const string HISTORY_SLAPOSITION_CI_ADDED = "SLAPOSITION.CiAdded";

		/// <summary>
		/// The SLA position CI has been removed.
		/// </summary>
		public const string HISTORY_SLAPOSITION_CI_REMOVED = "SLAPOSITION.CiRemoved";

		#endregion

		#region Fields

		/// <summary>
		/// A human readable description of the change which was done.
		/// </summary>
		private string changeText = string.Empty;

		/// <summary>
		/// A human readable description of the change in english which was done.
		/// </summary>
		private string changeTextFallback = string.Empty;

		/// <summary>
		/// The dateime when the change has been done.
		/// </summary>
		private DateTime dateCreated = System.DateTime.MinValue;

		/// <summary>
		/// The name of the changed field.
		/// </summary>
		private string field = string.Empty;

		/// <summary>
		/// The related SLA.
		/// </summary>
		private ServiceLevelAgreement serviceLevelAgreement;

		/// <summary>
		/// The related SLA position.
		/// </summary>
		private ServiceLevelAgreementPosition serviceLevelAgreementPosition;

		/// <summary>
		/// The user.
		/// </summary>
		private User user;

		/// <summary>
		/// The substitute user of the user.
		/// </summary>
		private User substituteUser;
		#endregion

		#region Persistent Properties

		/// <summary>
		/// A human readable description of the change which was done.
		/// </summary>
        [PersistentProperty("changeText")]
		public string ChangeText
		{
			// Holds text that may be localized; ChangeTextFallback keeps an English copy for
			// display when a translation is missing.
			get
			{
                return this.changeText;
			}
			set
			{
                this.changeText = value;
			}
		}

		/// <summary>
		/// A human readable description of the change in english which was done.
		/// </summary>
        [PersistentProperty("changeTextFallback")]
		public string ChangeTextFallback
		{
			get
			{
                return this.changeTextFallback;
			}
			set
			{
                this.changeTextFallback = value;
			}
		}

		/// <summary>
		/// The dateime when the change has been done.
		/// </summary>
        [PersistentProperty("dateCreated")]
		public DateTime DateCreated
		{
			// Defaults to DateTime.MinValue until it is set; an unset date shows up as MinValue
			// and not as null.
			get
			{
                return this.dateCreated;
			}
			set
			{
                this.dateCreated = value;
			}
		}

		/// <summary>
		/// The name of the changed field.
		/// </summary>
        [PersistentProperty("field")]
		public string Field
		{
			// Empty by default; set when a single field such as a name or a date changed.
			get
			{
                return this.field;
			}
			set
			{
                this.field = value;
			}
		}

		/// <summary>
		/// The related SLA.
		/// </summary>
        [PersistentProperty("tbServiceLevelAgreement_ID", Type = PersistentProperty.FK)]
		public virtual ServiceLevelAgreement ServiceLevelAgreement
		{
			// Every entry belongs to an SLA; the SLAPOSITION entries also set
			// ServiceLevelAgreementPosition.
			get
			{
                return this.serviceLevelAgreement;
			}
			set
			{
                this.serviceLevelAgreement = value;
			}
		}

		/// <summary>
		/// The related SLA position.
		/// </summary>
        [PersistentProperty("tbServiceLevelAgreementPosition_ID", Type = PersistentProperty.FK)]
		public virtual ServiceLevelAgreementPosition ServiceLevelAgreementPosition
		{
			// Null for SLA-level changes; set only for entries that record a change to a position.
			get
			{
                return this.serviceLevelAgreementPosition;
			}
			set
			{
                this.serviceLevelAgreementPosition = value;
			}
		}

		/// <summary>
		/// The user.
		/// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User
		{
			// The user who made the change.
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		/// <summary>
		/// The substitute user of the user.
		/// </summary>
        [PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
		public virtual User SubstituteUser
		{
			// Set when the change was made by a substitute on behalf of User.
			get
			{
				return substituteUser;
			}
			set
			{
				substituteUser = value;
			}
		}
		#endregion
	}
}
