/*
 * Records one change to a support case as a stored entry. String constants name the kinds of
 * change. The mapped properties hold the entry's text and fallback text, the changed field, the
 * creation date, optional file data, the owning case, and the acting and substitute users. Every
 * string property starts as an empty string and the byte array starts empty, so a new entry has no
 * null values until a caller assigns one. The class only holds data and computes nothing; callers
 * set each value and read it back unchanged.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbCaseHistoryEntry", "tbCaseHistoryEntry_ID")] 
    public class CaseHistoryEntry : Persistent
    {
        /// <summary>
        /// Each value below is a distinct dotted string beginning with CaseHistory. Because they
        /// are const, the values are copied into calling assemblies at compile time, so a changed
        /// value reaches those assemblies only after they are rebuilt.
        /// </summary>
        public const string HISTORY_CASE_CREATED = "CaseHistory.Created";
        public const string HISTORY_CASE_REJECTED = "CaseHistory.Rejected";
        public const string HISTORY_CASE_RESPONSETOCUSTOMER = "CaseHistory.ResponseToCustomer";
        public const string HISTORY_CASE_ESCALATED = "CaseHistory.CaseEscalated";
        public const string HISTORY_CASE_OVERDUE = "CaseHistory.CaseOverdue";
        public const string HISTORY_CASE_RELATEDTO = "CaseHistory.RelatedTo";
        public const string HISTORY_CASE_PARENTOF = "CaseHistory.ParentOf";
        public const string HISTORY_CASE_CHILDOF = "CaseHistory.ChildOf";
        public const string HISTORY_CASE_DUPLICATEOF = "CaseHistory.DuplicateOf";
        public const string HISTORY_CASE_HASDUPLICATE = "CaseHistory.HasDuplicate";
        public const string HISTORY_CASE_RELATION_REMOVED = "CaseHistory.CaseRelationRemoved";
        /// <summary>
        /// Several values are prefixes of others: this one of the problem status and problem 8D
        /// values, and likewise the related-problem, related-incident, message-customer and
        /// date-considered-finished values of their longer forms. A prefix test would therefore
        /// match more than one kind, so compare whole strings.
        /// </summary>
        public const string HISTORY_CASE_PROBLEM = "CaseHistory.Problem";
        /// <summary>
        /// Constant names and values follow no single pattern: this value ends in Status, not
        /// Changed, and the user assignment values below drop the User part. Search by value, not
        /// by name, when tracing where a kind is used.
        /// </summary>
        public const string HISTORY_CASE_STATUS_CHANGED = "CaseHistory.Status";
        public const string HISTORY_CASE_MESSAGED = "CaseHistory.Messaged";
        public const string HISTORY_CASE_SMS_MESSAGED = "CaseHistory.SmsMessaged";
        public const string HISTORY_CASE_PRIORITY_CHANGED = "CaseHistory.Priority";
        public const string HISTORY_CASE_CATEGORY_CHANGED = "CaseHistory.Category";
        public const string HISTORY_CASE_LEVEL_CHANGED = "CaseHistory.Level";
        public const string HISTORY_CASE_SUPPORTTEAM_ASSIGNED = "CaseHistory.SupportTeam.Assigned";
        public const string HISTORY_CASE_SUPPORTTEAM_UNASSIGNED = "CaseHistory.SupportTeam.UnAssigned";
        public const string HISTORY_CASE_USER_ASSIGNED = "CaseHistory.Assigned";
        public const string HISTORY_CASE_USER_UNASSIGNED = "CaseHistory.UnAssigned";
        public const string HISTORY_CASE_CUSTOMER_CHANGED = "CaseHistory.Customer.Changed";
        public const string HISTORY_CASE_OWNER_CHANGED = "CaseHistory.Owner.Changed";
        public const string HISTORY_CASE_MESSAGE_CUSTOMER = "CaseHistory.MessageCustomer";
        public const string HISTORY_CASE_MESSAGE_CUSTOMER_RESET = "CaseHistory.MessageCustomerReset";
        public const string HISTORY_CASE_DATECONSIDEREDFINISHED_CHANGED = "CaseHistory.DateConsideredFinished";
        public const string HISTORY_CASE_DATECONSIDEREDFINISHED_CLEARED = "CaseHistory.DateConsideredFinishedCleared";
        public const string HISTORY_ATTACHMENT_ADDED = "CaseHistory.AddedAttachment";
        public const string HISTORY_ATTACHMENT_DELETED = "CaseHistory.RemovedAttachment";
        public const string HISTORY_CONFIGURATIONITEM_ADDED = "CaseHistory.ConfigurationItem.Added";
        public const string HISTORY_CONFIGURATIONITEM_DELETED = "CaseHistory.ConfigurationItem.Deleted";
        public const string HISTORY_NOTE_ADDED = "CaseHistory.AddedNote";
        public const string HISTORY_NOTE_DELETED = "CaseHistory.RemovedNote";
        public const string HISTORY_REMOTE_NOTE_ADDED = "CaseHistory.AddedRemoteNote";
        public const string HISTORY_REMOTE_ATTACHMENT_ADDED = "CaseHistory.AddedRemoteAttachment";
        public const string HISTORY_NOTE_TRANSFER_SUCCESSFUL = "CaseHistory.NoteTransferSuccessful";
        public const string HISTORY_SOLUTION_TRANSFER_SUCCESSFUL = "CaseHistory.SolutionTransferSuccessful";
        public const string HISTORY_ATTACHMENT_TRANSFER_SUCCESSFUL = "CaseHistory.AttachmentTransferSuccessful";
        public const string HISTORY_QUOTATION_ADDED = "CaseHistory.AddedQuotation";
        public const string HISTORY_PROBLEM_RELATED = "CaseHistory.RelatedProblem";
        public const string HISTORY_INCIDENT_RELATED = "CaseHistory.RelatedIncident";
        public const string HISTORY_PROBLEM_RELATION_REMOVED = "CaseHistory.RelatedProblem.Removed";
        public const string HISTORY_INCIDENT_RELATION_REMOVED = "CaseHistory.RelatedIncident.Removed";
        public const string HISTORY_SOURCE_INCIDENT_RELATED = "CaseHistory.RelatedSourceIncident";
        public const string HISTORY_TARGET_INCIDENT_RELATED = "CaseHistory.RelatedTargetIncident";
        public const string HISTORY_PROBLEM_STATUS_CHANGED = "CaseHistory.Problem.Status";
        public const string HISTORY_WEBSERVICE_REMEDY_PROBLEM = "CaseHistory.Webservice.Remedy.Problem"; 
        public const string HISTORY_CASE_AUTOMATIC_MAIL_TO_CUSTOMER = "CaseHistory.AutomaticMailToCustomer";
        public const string HISTORY_TASK_USER_ASSIGNED = "CaseHistory.Task.User.Assigned";
        public const string HISTORY_TASK_DATE_CHANGED = "CaseHistory.Task.Date.Changed";
        public const string HISTORY_TASK_STATUS_CHANGED = "CaseHistory.Task.Status.Changed";
        public const string HISTORY_CASE_EIGHTDREPORT_CREATED = "CaseHistory.Case.EightDReport.Created";
        public const string HISTORY_PROBLEM_EIGHTDREPORT_CREATED = "CaseHistory.Problem.EightDReport.Created";
        public const string HISTORY_TIME_TRACKING_ADDED = "CaseHistory.Case.TimeTracking.Added";
        public const string HISTORY_TIME_TRACKING_MODIFIED = "CaseHistory.Case.TimeTracking.Modified";
        public const string HISTORY_TIME_TRACKING_DELETED = "CaseHistory.Case.TimeTracking.Deleted";
        public const string HISTORY_SAP_SERVICE_NOTIFICATION_CREATED = "CaseHistory.Sap.ServiceNotification.Created";
        
        #region Persistence properties
        /// <summary>
        /// Starts empty rather than null; nothing here generates a value, so a caller must assign
        /// one when an identifier is needed.
        /// </summary>
        private string _boCaseHistoryEntryId = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("boCaseHistoryEntryId")]
        public string boCaseHistoryEntryId
        {
            get { return _boCaseHistoryEntryId; }
            set { _boCaseHistoryEntryId = value; }
        }

        /// <summary>
        /// changeText and changeTextFallback are stored independently; neither is derived from the
        /// other or from field.
        /// </summary>
        private string _changeText = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("changeText")]
        public string changeText
        {
            get { return _changeText; }
            set { _changeText = value; }
        }

        private string _changeTextFallback = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("changeTextFallback")]
        public string changeTextFallback
        {
            get { return _changeTextFallback; }
            set { _changeTextFallback = value; }
        }

        /// <summary>
        /// Stays DateTime.MinValue until assigned, so comparing against MinValue identifies an
        /// entry whose date was never set.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        /// <summary>
        /// Free text; nothing here checks it against a list of field names.
        /// </summary>
        private string _field = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("field")]
        public string field
        {
            get { return _field; }
            set { _field = value; }
        }

        /// <summary>
        /// filename, size, contentType and content are separate values with no link between them.
        /// Setting content does not update size, so a caller storing file data must keep size equal
        /// to the array length itself, for example 2048 bytes with size 2048.
        /// </summary>
        private string _filename = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("filename")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// A plain int, so a size above int.MaxValue bytes cannot be represented here.
        /// </summary>
        private int _size;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("size")]
        public int size
        {
            get { return _size; }
            set { _size = value; }
        }

        private string _contentType = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("contentType")]
        public string contentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        /// <summary>
        /// Defaults to a zero-length array, so content.Length on a fresh entry is 0; the setter
        /// accepts any array, including null.
        /// </summary>
        private byte[] _content = new byte[0];
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("content")]
        public byte[] content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Foreign-key reference to the owning case, kept in its own column; it starts null and
        /// nothing in this class requires it.
        /// </summary>
        private Case _supportCase;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }

        /// <summary>
        /// user and substituteUser are two separate foreign-key references, each null until set,
        /// and either may be set without the other.
        /// </summary>
        private User _user;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }

        private User _substituteUser;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
        public virtual User substituteUser
        {
            get { return _substituteUser; }
            set { _substituteUser = value; }
        }

        #endregion Persistence properties
    }
}
