using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of ServiceLevelAgreement.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceLevelAgreement", "tbServiceLevelAgreement_ID")]
	public class ServiceLevelAgreement : Persistent
	{
		#region Constants

		/// <summary>
		/// The SLA status is SYSTEMSTANDARD.
		/// </summary>
		public const int SYSTEMSTANDARD = 0;

		/// <summary>
		/// The SLA status is MANUAL.
		/// </summary>
        public const int MANUAL = 1;

		/// <summary>
		/// The SLA status is DEACTIVATED.
		/// </summary>
        public const int DEACTIVATED = 2;
		#endregion

		#region Fields

		/// <summary>
		/// The external SLA id.
		/// </summary>
        private string externalSlaId = string.Empty;

		/// <summary>
		/// The name of the SLA.
		/// </summary>
		private string name = string.Empty;

		/// <summary>
		/// The description.
		/// </summary>
		private string description = string.Empty;

		/// <summary>
		/// The start date of the SLA.
		/// </summary>
		private DateTime startDate = System.DateTime.MinValue;

		/// <summary>
		/// The end date of the SLA.
		/// </summary>
		private DateTime endDate = System.DateTime.MinValue;

		/// <summary>
		/// The status of the SLA.
		/// </summary>
        private int slaStatus;

        /// <summary>
        /// The reminder status of the SLA.
        /// </summary>
        private int reminderStatus;

        /// <summary>
        /// The reminder number of days of the SLA.
        /// </summary>
        private int reminderNumberOfDays;

		/// <summary>
		/// The company for which the SLA is valid.
		/// </summary>
		private Company company;

		/// <summary>
		/// The mandator of the SLA.
		/// </summary>
		private Mandator mandator;

		/// <summary>
		/// The related custom attribute header.
		/// </summary>
		private CustomAttributeHeader customAttributeHeader;

		/// <summary>
		/// The related attachment header.
		/// </summary>
		private AttachmentHeader attachmentHeader;

		#endregion

		#region Persistent Properties

		/// <summary>
		/// The external SLA id.
		/// </summary>
        [PersistentProperty("externalSlaId")]
		public string ExternalSlaId
		{
			// Defaults to an empty string instead of null; changes are logged as
			// SLA.ExternalIdChanged.
			get
			{
                return this.externalSlaId;
			}
			set
			{
                this.externalSlaId = value;
			}
		}

		/// <summary>
		/// The name of the SLA.
		/// </summary>
        [PersistentProperty("name")]
		public string Name
		{
			get
			{
                return this.name;
			}
			set
			{
                this.name = value;
			}
		}

		/// <summary>
		/// The description.
		/// </summary>
        [PersistentProperty("description")]
		public string Description
		{
			get
			{
                return this.description;
			}
			set
			{
                this.description = value;
			}
		}

		/// <summary>
		/// The start date of the SLA.
		/// </summary>
        [PersistentProperty("startDate")]
		public DateTime StartDate
		{
			// StartDate and EndDate default to DateTime.MinValue, which means unset. No ordering
			// between the two is enforced here.
			get
			{
                return this.startDate;
			}
			set
			{
                this.startDate = value;
			}
		}

		/// <summary>
		/// The end date of the SLA.
		/// </summary>
        [PersistentProperty("endDate")]
		public DateTime EndDate
		{
			get
			{
                return this.endDate;
			}
			set
			{
                this.endDate = value;
			}
		}

		/// <summary>
		/// The status of the SLA.
		/// </summary>
        [PersistentProperty("status")]
        public int SlaStatus
		{
			// Holds one of SYSTEMSTANDARD (0), MANUAL (1) or DEACTIVATED (2); the setter accepts
			// any int, and a new object starts at 0, which is SYSTEMSTANDARD.
			get
			{
                return this.slaStatus;
			}
			set
			{
                this.slaStatus = value;
			}
		}
        
        /// <summary>
        /// The reminder status of the SLA.
        /// </summary>
        [PersistentProperty("reminderStatus")]
        public int ReminderStatus
        {
            get
            {
                return this.reminderStatus;
            }
            set
            {
                this.reminderStatus = value;
            }
        }

        /// <summary>
        /// The reminder number of days of the SLA.
        /// </summary>
        [PersistentProperty("reminderNumberOfDays")]
        public int ReminderNumberOfDays
        {
            // A plain int with no range check, so zero or negative values are stored as given.
            get
            {
                return this.reminderNumberOfDays;
            }
            set
            {
                this.reminderNumberOfDays = value;
            }
        }
        
	    /// <summary>
		/// The company for which the SLA is valid.
		/// </summary>
        [PersistentProperty("tbCompany_ID", Type = PersistentProperty.FK)]
		public virtual Company Company
		{
			// Changes are logged as SLA.CompanyChanged in the history entries.
			get
			{
                return this.company;
			}
			set
			{
                this.company = value;
			}
		}

		/// <summary>
		/// The mandator of the SLA.
		/// </summary>
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator
		{
			get
			{
                return this.mandator;
			}
			set
			{
                this.mandator = value;
			}
		}

		/// <summary>
		/// The related custom attribute header.
		/// </summary>
        [PersistentProperty("tbCustomAttributeHeader_ID",
             Type = PersistentProperty.FK)]
		public virtual CustomAttributeHeader CustomAttributeHeader
		{
			get
			{
                return this.customAttributeHeader;
			}
			set
			{
                this.customAttributeHeader = value;
			}
		}

		/// <summary>
		/// The related attachment header.
		/// </summary>
        [PersistentProperty("tbAttachmentHeader_ID",
             Type = PersistentProperty.FK)]
		public virtual AttachmentHeader AttachmentHeader
		{
			// ServiceLevelAgreement is registered as the owner class "Contract", the value this
			// header uses.
			get
			{
                return this.attachmentHeader;
			}
			set
			{
                this.attachmentHeader = value;
			}
		}

		#endregion
	}
}
