/*
 * Maps one row of tbGlobalSettings to a settings object. Each property is read from and written to
 * the column named in its PersistentProperty attribute. A new instance holds null strings, zero
 * numbers and false flags until the persistence layer loads it.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Support
{
    /// <summary>
    /// Row of tbGlobalSettings that implements IGlobalSettings; the application row has the bo id
    /// "default". The properties are public because TemplateProcessorGlobalSettings reads them.
    /// </summary>
    [Serializable]
    [PersistentClass("tbGlobalSettings", "tbGlobalSettings_ID")]
    public class GlobalSettings : Persistent, IGlobalSettings
    {
        /// <summary>
        /// The attribute string, not the property name, chooses the column, so renaming a property
        /// leaves its mapping unchanged.
        /// </summary>
        [PersistentProperty("physicalApplicationPath")]
        public string physicalApplicationPath { get; set; }

        /// <summary>
        /// A text column, separate from the tbGlobalSettings_ID key column named in the class
        /// attribute.
        /// </summary>
        [PersistentProperty("boGlobalSettingsId")]
        public string boGlobalSettingsId { get; set; }

        /// <summary>
        /// This class checks no ranges: zero or negative counts and intervals pass through exactly
        /// as stored.
        /// </summary>
        [PersistentProperty("failedLoginsToDisableUser")]
        public int failedLoginsToDisableUser { get; set; }

        [PersistentProperty("identificationParameterValidityInterval")]
        public int identificationParameterValidityInterval { get; set; }

        [PersistentProperty("passwordChangeInterval")]
        public int passwordChangeInterval { get; set; }

        /// <summary>
        /// Kept as raw text; this class does not parse or check the policy.
        /// </summary>
        [PersistentProperty("passwordSecurityPolicy")]
        public string passwordSecurityPolicy { get; set; }

        [PersistentProperty("smtpServer")]
        public string smtpServer { get; set; }

        [PersistentProperty("smsCustomerID")]
        public string smsCustomerID { get; set; }

        [PersistentProperty("smsRate")]
        public string smsRate { get; set; }

        [PersistentProperty("smsUsername")]
        public string smsUsername { get; set; }

        /// <summary>
        /// Stored and returned as a plain string column, like the other sms settings.
        /// </summary>
        [PersistentProperty("smsPassword")]
        public string smsPassword { get; set; }

        [PersistentProperty("smsURL")]
        public string smsURL { get; set; }

        [PersistentProperty("smsSenderAddress")]
        public string smsSenderAddress { get; set; }

        [PersistentProperty("smsRecipientAddress")]
        public string smsRecipientAddress { get; set; }

        [PersistentProperty("defaultEmail")]
        public string defaultEmail { get; set; }

        [PersistentProperty("errorEmail")]
        public string errorEmail { get; set; }

        [PersistentProperty("applicationName")]
        public string applicationName { get; set; }

        /// <summary>
        /// Flags read as false when the column holds false or when the object has not been loaded.
        /// </summary>
        [PersistentProperty("sendCaseCloseMails")]
        public bool sendCaseCloseMails { get; set; }

        [PersistentProperty("closeCaseToFirstLevel")]
        public bool closeCaseToFirstLevel { get; set; }

        [PersistentProperty("rowsPerDataGridPage")]
        public int rowsPerDataGridPage { get; set; }

        [PersistentProperty("refreshTimerInterval")]
        public int refreshTimerInterval { get; set; }

        [PersistentProperty("applicationURL")]
        public string applicationURL { get; set; }

        [PersistentProperty("applicationLogoURL")]
        public string applicationLogoURL { get; set; }

        [PersistentProperty("applicationLeftLogoURL")]
        public string applicationLeftLogoURL { get; set; }

        [PersistentProperty("applicationLogoBgColor")]
        public string applicationLogoBgColor { get; set; }

        [PersistentProperty("changePriorityOnReopenCase")]
        public bool changePriorityOnReopenCase { get; set; }

        [PersistentProperty("restartEscalationOnPriorityChange")]
        public bool restartEscalationOnPriorityChange { get; set; }

        [PersistentProperty("supportCaseExportInterval")]
        public int supportCaseExportInterval { get; set; }

        [PersistentProperty("enableWorkingTimes")]
        public bool enableWorkingTimes { get; set; }

        [PersistentProperty("showFullUserNames")]
        public bool showFullUserNames { get; set; }

        [PersistentProperty("selectTopNumber")]
        public int selectTopNumber { get; set; }

        /// <summary>
        /// Marked FK like the references in TimeTracking: tbLocale_ID holds the key of a Locale
        /// row, while the property carries the Locale object. It is virtual as those references
        /// are, unlike the value properties here.
        /// </summary>
        [PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
        public virtual Locale defaultLocale { get; set; }

        [PersistentProperty("truncatePhoneNumber")]
        public int truncatePhoneNumber { get; set; }

        [PersistentProperty("delayMenuOnMouseOver")]
        public int delayMenuOnMouseOver { get; set; }

        [PersistentProperty("menuOpeningType")]
        public int menuOpeningType { get; set; }

        /// <summary>
        /// From here on the column names start with a capital letter. Each must match the database
        /// column exactly, whatever the property style.
        /// </summary>
        [PersistentProperty("MaterialCustomAttributeGroupBoId")]
        public string MaterialCustomAttributeGroupBoId { get; set; }

        [PersistentProperty("ServiceCustomAttributeGroupBoId")]
        public string ServiceCustomAttributeGroupBoId { get; set; }

        /// <summary>
        /// Free text; this class gives it no format.
        /// </summary>
        [PersistentProperty("Customization")]
        public string Customization { get; set; }

        /// <summary>
        /// A plain int like the other interval and count settings; its unit is not fixed by this
        /// class.
        /// </summary>
        [PersistentProperty("MaximumTimeSpanForFinishDate")]
        public int MaximumTimeSpanForFinishDate { get; set; }

        [PersistentProperty("technicianScheduleWeekCount")]
        public int technicianScheduleWeekCount { get; set; }

        [PersistentProperty("CloseCaseWithServiceCalls")]
        public bool CloseCaseWithServiceCalls { get; set; }

        [PersistentProperty("CloseCaseWithOpenServiceCallsAllowed")]
        public bool CloseCaseWithOpenServiceCallsAllowed { get; set; }

        [PersistentProperty("SlaMailReminderNumberOfDays")]
        public int SlaMailReminderNumberOfDays { get; set; }

        [PersistentProperty("SlaMailReminderDefaultStatus")]
        public bool SlaMailReminderDefaultStatus { get; set; }

        [PersistentProperty("RowsPerWebPartGridView")]
        public int RowsPerWebPartGridView { get; set; }

        [PersistentProperty("RequireUniqueEmails")]
        public bool RequireUniqueEmails { get; set; }

        /// <summary>
        /// Each new setting needs both a property here and a matching column in tbGlobalSettings
        /// for its attribute to name.
        /// </summary>
        [PersistentProperty("EnableServiceCallItemServiceDate")]
        public bool EnableServiceCallItemServiceDate { get; set; }
    }
}
