/*
 * Declares the contract for application-wide settings: file and application paths, login and
 * password limits, SMTP and SMS connection data, email addresses, display options, case-closing
 * and escalation behaviour, and search and grid limits. Every member is a read-write property and
 * the interface holds no logic, so storage, defaults and any validation belong to the
 * implementation.
 */
namespace CalsaVel.Support
{
	#region Using Directives
	// default namespaces in codegen template
	using System.Data.SqlClient;

	// user namespaces
	using CalsaVel.Dal.Impl;
	using CalsaVel.Domain;
	#endregion

	public interface IGlobalSettings
	{
		string physicalApplicationPath { get; set; }
		string boGlobalSettingsId { get; set; }
		int failedLoginsToDisableUser { get; set; }
		int identificationParameterValidityInterval { get; set; }
        int passwordChangeInterval { get; set; }
        string passwordSecurityPolicy { get; set; }
		string smtpServer { get; set; }
        string smsCustomerID { get; set; }
        /// <summary>
        /// Kept as a string rather than a number, so parsing it is left to whoever reads the
        /// setting.
        /// </summary>
        string smsRate { get; set; }
		string smsUsername { get; set; }
		/// <summary>
		/// Exposed as a plain readable string to any holder of this interface.
		/// </summary>
		string smsPassword { get; set; }
		string smsURL { get; set; }
		string smsSenderAddress { get; set; }
		string smsRecipientAddress { get; set; }
		string defaultEmail { get; set; }
		string errorEmail { get; set; }
		string applicationName { get; set; }		
		bool sendCaseCloseMails { get; set; }
		bool closeCaseToFirstLevel { get; set; }		
		int rowsPerDataGridPage { get; set; }
		int refreshTimerInterval { get; set; }
		string applicationURL { get; set; }
		string applicationLogoURL { get; set; }
        string applicationLeftLogoURL { get; set; }
		string applicationLogoBgColor { get; set; }
		bool changePriorityOnReopenCase { get; set; }
		bool restartEscalationOnPriorityChange { get; set; }
		int supportCaseExportInterval { get; set; }
		bool enableWorkingTimes { get; set; }
		bool showFullUserNames { get; set; }
		/// <summary>
		/// Counts and intervals here are plain ints with no unit or range stated, so caller and
		/// implementation must agree on them.
		/// </summary>
		int selectTopNumber { get; set; }
		Locale defaultLocale { get; set; }
		int truncatePhoneNumber { get; set; }
		int delayMenuOnMouseOver { get; set; }
		int menuOpeningType { get; set; }
        string MaterialCustomAttributeGroupBoId { get; set; }
        string ServiceCustomAttributeGroupBoId { get; set; }
        string Customization { get; set; }
        int MaximumTimeSpanForFinishDate { get; set; }
        int technicianScheduleWeekCount { get; set; }
        bool CloseCaseWithServiceCalls { get; set; }
        bool CloseCaseWithOpenServiceCallsAllowed { get; set; }
        int SlaMailReminderNumberOfDays { get; set; }
        bool SlaMailReminderDefaultStatus { get; set; }
        int RowsPerWebPartGridView { get; set; }
        bool RequireUniqueEmails { get; set; }
        bool EnableServiceCallItemServiceDate { get; set; }
    }
}
