/*
 * Declares how EightDReport history entries are fetched by id, saved, and created for specific
 * events. These cover report creation, status and responsible changes, and measures being created,
 * deleted, escalated or changing status. Entries are also created for attachments, team members
 * and configuration items being added or removed, e-mails sent, and requests for change created.
 * Each creator takes the objects the event concerns.
 */
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportHistoryEntryManager.
    /// </summary>
    public interface IEightDReportHistoryEntryManager
    {
        EightDReportHistoryEntry GetEightDReportHistoryEntryById(long _Id);
			void SaveEightDReportHistoryEntry(EightDReportHistoryEntry _eightDReportHistoryEntry);
        void CreateEightDReportHistoryEntryOnEightDReportCreated(EightDReport _eightDReport);
        void CreateEightDReportHistoryEntryOnEightDReportMeasureCreated(EightDReportMeasure _eightDReportMeasure);
        void CreateEightDReportHistoryEntryOnEightDReportMeasureDeleted(EightDReportMeasure _eightDReportMeasure);
        void CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationLevelChanged(
            EightDReportMeasure _eightDReportMeasure);
        void CreateEightDReportHistoryEntryOnEightDReportResponsibleChanged(EightDReport _eightDReport);
        void CreateEightDReportHistoryEntryOnEightDReportAttachmentAdded(
            EightDReportAttachment _eightDReportAttachment);
        void CreateEightDReportHistoryEntryOnEightDReportAttachmentDeleted(
            EightDReportAttachment _eightDReportAttachment);
        /// <summary>
        /// Team member events pass both the report and the affected User.
        /// </summary>
        void CreateEightDReportHistoryEntryOnTeamMemberAdded(EightDReport _eightDReport, User _user);
        void CreateEightDReportHistoryEntryOnTeamMemberRemoved(EightDReport _eightDReport, User _user);
        void CreateEightDReportHistoryEntryOnEightDReportStatusChanged(EightDReport _eightDReport);
        void CreateEightDReportHistoryEntryOnEightDReportMeasureStatusChanged(EightDReportMeasure _eightDReportMeasure);
        /// <summary>
        /// Takes a MessageContainer for the escalation mail, unlike the e-mail logger below, which
        /// takes a subject and raw bytes.
        /// </summary>
        void CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationMailSend(EightDReportMeasure _measure, MessageContainer _mailcont);
        /// <summary>
        /// The logged message arrives as a byte array next to a plain-text subject.
        /// </summary>
        void CreateEightDReportHistoryEntryOnSendEmail(EightDReport _currentReport, string _subject, byte[] _messageToLog);
        void CreateEightDReportHistoryEntryOnConfigurationItemAdded(EightDReport _report, ConfigurationItem _configurationItem);
        void CreateEightDReportHistoryEntryOnConfigurationItemRemoved(EightDReport _report, ConfigurationItem _configurationItem);
        void CreateEightDReportHistoryEntryOnRequestForChangeCreated(EightDReportMeasure _measure);
    }
}
