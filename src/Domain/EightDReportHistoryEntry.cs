using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of the 8d report history entry.
	/// </summary>
	[Serializable]
	[PersistentClass("tb8DReportHistoryEntry", "tb8DReportHistoryEntry_ID")]
    public class EightDReportHistoryEntry : Persistent
	{
		#region Constants

		/// <summary>
		/// The 8d report is created.
		/// </summary>
        public const string HISTORY_EIGHTDREPORT_CREATED = "EightDReportHistory.Created";

		/// <summary>
		/// The 8d report status is changed.
		/// </summary>
        public const string HISTORY_EIGHTDREPORT_STATUS_CHANGED = "EightDReportHistory.Status";

		/// <summary>
		/// The 8d report responsible is changed.
		/// </summary>
        public const string HISTORY_EIGHTDREPORT_RESPONSIBLE_CHANGED = "EightDReportHistory.Responsible";

		/// <summary>
		/// The 8d report is send.
		/// </summary>
        public const string HISTORY_EIGHTDREPORT_SEND = "EightDReportHistory.Send";

        /// <summary>
        /// An attachment was added to the 8d report
        /// </summary>
        public const string HISTORY_EIGHTDREPORT_ATTACHMENTADDED = "EightDReportHistory.AttachmentAdded";

        /// <summary>
        /// An attachment was deleted from the 8d report
        /// </summary>
        public const string HISTORY_EIGHTDREPORT_ATTACHMENTDELETED = "EightDReportHistory.AttachmentDeleted";

        /// <summary>
        /// An configuration item was added to the 8d report
        /// </summary>
        public const string HISTORY_EIGHTDREPORT_CONFIGURATIONITEM_ADDED = "EightDReportHistory.ConfigurationItem.Added";

        /// <summary>
        /// An configuration item was removed from the 8d report
        /// </summary>
        public const string HISTORY_EIGHTDREPORT_CONFIGURATIONITEM_REMOVED = "EightDReportHistory.ConfigurationItem.Removed";


        /// <summary>
        /// A ServiceCall to start an RFC of type problem was added to the 8d report
        /// </summary>
        public const string HISTORY_EIGHTDREPORT_REQUESTFORCHANGE_ADDED = "EightDReportHistory.RequestForChange.Added";

		/// <summary>
		/// A 8d report measure has been created.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTMEASURE_CREATED = "EightDReportMeasureHistory.Created";

		/// <summary>
		/// The status of the measure has been changed.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTMEASURE_STATUS_CHANGED = "EightDReportMeasureHistory.Status";

		/// <summary>
		/// The 8d report measure has been escalated.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTMEASURE_ESCALATED = "EightDReportMeasureHistory.Escalated";

		/// <summary>
		/// The 8d report measure has been deleted.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTMEASURE_DELETED = "EightDReportMeasureHistory.Deleted";

		/// <summary>
		/// The 8d report team member has been added.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTTEAMMEMBER_ADDED = "EightDReportTeamMemberHistory.Added";

		/// <summary>
		/// The 8d report team member has been removed.
		/// </summary>
        public const string HISTORY_EIGHTDREPORTTEAMMEMBER_REMOVED = "EightDReportTeamMemberHistory.Removed";

		/// <summary>
		/// A mail for the measure due date has been send.
		/// </summary>
        public const string HISTORY_MEASUREESCALATIONMAIL_SEND = "MeasureEscalationMail.Send";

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
		/// The log which is stored in the history entry.
		/// </summary>
        private byte[] content = { };

        /// <summary>
        /// The content type of the stored log.
        /// </summary>
        private string contentType = string.Empty;

		/// <summary>
		/// The size of the stored log.
		/// </summary>
		private int size = 0;

		/// <summary>
		/// The related 8d report.
		/// </summary>
		private EightDReport eightDReport;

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
			// The stored text may be in the user's language; ChangeTextFallback holds the English
			// version of the same change.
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
			// DateTime.MinValue is the default when no date is set, so a check for an unset date
			// must compare against MinValue.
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
        /// The log which is stored in the history entry.
        /// </summary>
        [PersistentProperty("content")]
        public byte[] Content
        {
            // Defaults to an empty array, not null, but the setter accepts null.
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        /// <summary>
        /// The content type of the stored log.
        /// </summary>
        [PersistentProperty("contentType")]
        public string ContentType
        {
            get
            {
                return this.contentType;
            }
            set
            {
                this.contentType = value;
            }
        }

		/// <summary>
		/// The size of the stored log.
		/// </summary>
		[PersistentProperty("size")]
		public int Size
		{
			// Stored separately and never recomputed from Content, so it stays correct only if it
			// is set together with Content.
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}

		/// <summary>
		/// The related 8d report.
		/// </summary>
        [PersistentProperty("tb8DReport_ID", Type = PersistentProperty.FK)]
		public virtual EightDReport EightDReport
		{
			get
			{
                return this.eightDReport;
			}
			set
			{
                this.eightDReport = value;
			}
		}

		/// <summary>
		/// The user.
		/// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User
		{
			// The recorded user; SubstituteUser is set when a substitute acted for this user.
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
