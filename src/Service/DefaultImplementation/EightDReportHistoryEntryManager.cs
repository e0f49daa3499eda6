/*
 * Builds and saves history entries for 8D reports and their measures, attachments, team members,
 * configuration items, e-mails and change requests. Every public Create method starts from
 * CreateEightDReportHistoryEntryFromEightDReport, which fills in the acting user, any substitute,
 * the report and the current UTC time. Each method then sets a Field key plus ChangeText and
 * sometimes ChangeTextFallback. All of them save through SaveEightDReportHistoryEntry, which fills
 * an empty fallback from ChangeText before handing the entry to the DAO.
 */
using System;
using System.Web;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class EightDReportHistoryEntryManager : IEightDReportHistoryEntryManager
    {
        #region Properties

        /// <summary>
        /// The DAO and user context are injected through setter-only properties into the private
        /// fields at the end of the class.
        /// </summary>
        public IEightDReportHistoryEntryDAO EightDReportHistoryEntryDAO
        {
            set
            {
                this.eightDReportHistoryEntryDAO = value;
            }
        }

        public IUserContextManager UserContextManager
        {
            set
            {
                this.userContextManager = value;
            }
        }

        #endregion Properties

        #region Methods

        public EightDReportHistoryEntry GetEightDReportHistoryEntryById(long _id)
        {
            return this.eightDReportHistoryEntryDAO.LoadById(_id);
        }

        public void SaveEightDReportHistoryEntry(EightDReportHistoryEntry _eightDReportHistoryEntry)
        {
            // An empty fallback is filled from ChangeText. For example, an attachment-added entry
            // with ChangeText "a.pdf" is stored with "a.pdf" in both fields.
            if (_eightDReportHistoryEntry.ChangeTextFallback.Equals(String.Empty))
            {
                _eightDReportHistoryEntry.ChangeTextFallback = _eightDReportHistoryEntry.ChangeText;
            }
            this.eightDReportHistoryEntryDAO.Save(_eightDReportHistoryEntry);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportCreated(EightDReport _eightDReport)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReport);
            history.Field = "EightDReportHistory.Created";
            // This overwrites the UTC "now" from the factory method with the report's own creation
            // date.
            history.DateCreated = _eightDReport.DateCreated;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportMeasureCreated(EightDReportMeasure _eightDReportMeasure)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportMeasure.EightDReport);
            history.Field = "EightDReportMeasureHistory.Created";
            // A measure's creation entry is dated with the measure's start date, not with the time
            // of logging.
            history.DateCreated = _eightDReportMeasure.DateStart;
            history.ChangeText = _eightDReportMeasure.Title + " (" + _eightDReportMeasure.Discriminator + ")";
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportAttachmentAdded(EightDReportAttachment _eightDReportAttachment)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportAttachment.EightDReport);
            history.Field = "EightDReportHistory.AttachmentAdded";
            // This uses the attachment's dateCreated, which the attachment manager stamps on first
            // save.
            history.DateCreated = _eightDReportAttachment.dateCreated;
            history.ChangeText = _eightDReportAttachment.filename;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportAttachmentDeleted(EightDReportAttachment _eightDReportAttachment)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportAttachment.EightDReport);
            // The delete entry keeps the factory's UTC time; only the filename is recorded.
            history.Field = "EightDReportHistory.AttachmentDeleted";
            history.ChangeText = _eightDReportAttachment.filename;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportMeasureDeleted(EightDReportMeasure _eightDReportMeasure)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportMeasure.EightDReport);
            history.Field = "EightDReportMeasureHistory.Deleted";
            history.ChangeText = _eightDReportMeasure.Title + " (" + _eightDReportMeasure.Discriminator + ")";
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationLevelChanged(EightDReportMeasure _eightDReportMeasure)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportMeasure.EightDReport);
            history.Field = "EightDReportMeasureHistory.Escalated";
            history.ChangeText = _eightDReportMeasure.Title + " (" + _eightDReportMeasure.Discriminator + ")";
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportResponsibleChanged(EightDReport _eightDReport)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReport);
            history.Field = "EightDReportHistory.Responsible";
            // ChangeText holds the user's id and ChangeTextFallback the login name; the same
            // pattern is used for team members below.
            history.ChangeText = _eightDReport.User.Id.ToString();
            history.ChangeTextFallback = _eightDReport.User.loginName;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnTeamMemberAdded(EightDReport _eightDReport, User _user)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReport);
            history.Field = "EightDReportTeamMemberHistory.Added";
            history.ChangeText = _user.Id.ToString();
            history.ChangeTextFallback = _user.loginName;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnTeamMemberRemoved(EightDReport _eightDReport, User _user)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReport);
            history.Field = "EightDReportTeamMemberHistory.Removed";
            history.ChangeText = _user.Id.ToString();
            history.ChangeTextFallback = _user.loginName;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportStatusChanged(EightDReport _eightDReport)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReport);
            history.Field = "EightDReportHistory.Status";
            history.ChangeText = _eightDReport.Status.ToString();
            // Both fields get the same status string, so the empty-fallback rule in Save never
            // applies here.
            history.ChangeTextFallback = _eightDReport.Status.ToString();
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportMeasureStatusChanged(EightDReportMeasure _eightDReportMeasure)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_eightDReportMeasure.EightDReport);
            history.Field = "EightDReportMeasureHistory.Status";
            history.ChangeText = _eightDReportMeasure.Status.ToString();
            // For measure status changes, the fallback carries the measure's title and
            // discriminator rather than the status.
            history.ChangeTextFallback = _eightDReportMeasure.Title + " (" + _eightDReportMeasure.Discriminator + ")";
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnEightDReportMeasureEscalationMailSend(EightDReportMeasure _measure, MessageContainer _mailcont)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_measure.EightDReport);
            history.Field = "MeasureEscalationMail.Send";
            // Only ChangeText is set, so Save copies the mail subject into the fallback.
            history.ChangeText = _mailcont.subject;
            this.SaveEightDReportHistoryEntry(history);
        }

        protected EightDReportHistoryEntry CreateEightDReportHistoryEntryFromEightDReport(EightDReport _report)
        {
            EightDReportHistoryEntry result = new EightDReportHistoryEntry();

			// Both users start null. If the user context throws UserNotFoundException while
			// reading OriginalUser, CurrentUser is never read and both stay null.
			User oriUser = null;
			User currUser = null;
			try
			{
				oriUser = userContextManager.OriginalUser;
				currUser = userContextManager.CurrentUser;
			}
			catch (UserNotFoundException)
			{
				//the user will remain null
			}
			
            // The entry's user is the current user if known, otherwise the report's user; if the
            // report is also null, no user is set.
            if (currUser != null)
            {
                result.User = currUser;
            }
            else if (_report != null)
            {
                result.User = _report.User;
            }

            // A substitute is recorded only when both users are known and their ids differ. For
            // example, original user 5 acting as user 7 gives User 7 and SubstituteUser 5.
            if (oriUser != null && currUser != null && ( oriUser.Id != currUser.Id ) )
            {
                result.SubstituteUser = oriUser;
            }
			
            result.EightDReport = _report;
            // The UTC creation time can be overwritten by callers, as the created-entry methods
            // do.
            result.DateCreated = DateTime.UtcNow;

            return result;
        }

        public void CreateEightDReportHistoryEntryOnSendEmail(EightDReport _currentReport, String _subject,
            byte[] _messageToLog)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_currentReport);
            // Subjects longer than 255 characters are cut to 255. For example, a 300-character
            // subject becomes its first 252 characters plus "...", which is 255 characters; a
            // subject of exactly 255 characters is kept as it is.
            String subject = (_subject.Length > 255 ? _subject.Substring(0, 252) + "..." : _subject);
            history.Field = "EightDReportHistory.Send";
            history.ChangeText = subject;
            history.ChangeTextFallback = subject;
            // The raw message bytes are stored as HTML content, with Size set to the byte count.
            history.Content = _messageToLog;
            history.ContentType = "text/html";
            history.Size = _messageToLog.Length;

            history.ChangeTextFallback = subject;

            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnConfigurationItemAdded(EightDReport _report, ConfigurationItem _configurationItem)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_report);
            history.Field = "EightDReportHistory.ConfigurationItem.Added";
            // The configuration item's id goes into both text fields for additions and, below, for
            // removals.
            history.ChangeText = _configurationItem.boConfigurationItemId;
            history.ChangeTextFallback = _configurationItem.boConfigurationItemId;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnConfigurationItemRemoved(EightDReport _report, ConfigurationItem _configurationItem)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_report);
            history.Field = "EightDReportHistory.ConfigurationItem.Removed";
            history.ChangeText = _configurationItem.boConfigurationItemId;
            history.ChangeTextFallback = _configurationItem.boConfigurationItemId;
            this.SaveEightDReportHistoryEntry(history);
        }

        public void CreateEightDReportHistoryEntryOnRequestForChangeCreated(EightDReportMeasure _measure)
        {
            EightDReportHistoryEntry history = CreateEightDReportHistoryEntryFromEightDReport(_measure.EightDReport);
            history.Field = "EightDReportHistory.RequestForChange.Added";
            // The measure's RequestForChange must be set, since its id fills both text fields.
            history.ChangeText = _measure.RequestForChange.boRequestForChangeId;
            history.ChangeTextFallback = _measure.RequestForChange.boRequestForChangeId;
            this.SaveEightDReportHistoryEntry(history);
        }
        #endregion Methods

        #region Private members

        private IEightDReportHistoryEntryDAO eightDReportHistoryEntryDAO;

        private IUserContextManager userContextManager;

        #endregion Private members
    }
}
