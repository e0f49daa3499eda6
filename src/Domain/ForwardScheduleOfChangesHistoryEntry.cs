/*
 * Persisted history line for a forward schedule of changes. It records which field changed, a
 * change text with a fallback text, when the change happened, and which schedule, task, user and
 * substitute user it concerns. The string constants are fixed keys for kinds of entry, such as
 * creation, master and child links, status change, save and task updates. Nothing in the class
 * stores them in any property by itself.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbForwardScheduleOfChangesHistoryEntry", "tbForwardScheduleOfChangesHistoryEntry_ID")]
    /// <summary>
    /// History entry for a forward schedule of changes.
    /// </summary>
    public class ForwardScheduleOfChangesHistoryEntry : Persistent
    {

        #region Constants
        /// <summary>
        /// Each key starts with ForwardScheduleOfChangesHistory, and task-related keys add a .Task
        /// segment. Keep new keys distinct, because two kinds sharing one string cannot be told
        /// apart.
        /// </summary>
        public const string HISTORY_FSC_CREATED = "ForwardScheduleOfChangesHistory.Created";
        public const string HISTORY_FSC_MASTEROF = "ForwardScheduleOfChangesHistory.MasterOf";
		public const string HISTORY_FSC_CHILDOF = "ForwardScheduleOfChangesHistory.ChildOf";
        public const string HISTORY_FSC_STATUS_CHANGED = "ForwardScheduleOfChangesHistory.Status";
        public const string HISTORY_FSC_SAVED = "ForwardScheduleOfChangesHistory.Saved";
        public const string HISTORY_FSC_TASK_STATUS_CHANGED = "ForwardScheduleOfChangesHistory.Task.Status.Changed";
        public const string HISTORY_FSC_TASK_COMMENT_CHANGED = "ForwardScheduleOfChangesHistory.Task.Comment.Changed";
        public const string HISTORY_FSC_TASK_EXTERNAL_UPDATE_REQUEST = "ForwardScheduleOfChangesHistory.Task.ExternalUpdateRequest";
        #endregion

        #region Properties

        [PersistentProperty("boForwardScheduleOfChangesHistoryEntryId")]
        public string boForwardScheduleOfChangesHistoryEntryId
        {
            set
            {
                _boForwardScheduleOfChangesHistoryEntryId = value;
            }
            get
            {
                return _boForwardScheduleOfChangesHistoryEntryId;
            }
        }

        /// <summary>
        /// changeText and changeTextFallback are stored independently. No getter substitutes the
        /// fallback when changeText is empty.
        /// </summary>
        [PersistentProperty("changeText")]
        public string changeText
        {
            set { _changeText = value; }
            get { return _changeText; }
        }

        [PersistentProperty("changeTextFallback")]
        public string changeTextFallback
        {
            set { _changeTextFallback = value; }
            get { return _changeTextFallback; }
        }

        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            set { _dateCreated = value; }
            get { return _dateCreated; }
        }

        /// <summary>
        /// Name of the changed field as free text; it is empty on a new entry.
        /// </summary>
        [PersistentProperty("field")]
        public string field
        {
            set { _field = value; }
            get { return _field; }
        }

        #endregion

        #region Associations
        [PersistentProperty("tbForwardScheduleOfChanges_ID", Type = PersistentProperty.FK)]
        virtual public ForwardScheduleOfChanges forwardScheduleOfChanges
        {
            set { _forwardScheduleOfChanges = value; }
            get { return _forwardScheduleOfChanges; }
        }
        /// <summary>
        /// Null until set; the class does not require an entry to name a task.
        /// </summary>
        [PersistentProperty("tbTask_ID", Type = PersistentProperty.FK)]
        virtual public Task task
        {
            set { _task = value; }
            get { return _task; }
        }
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        virtual public User user
        {
            set { _user = value; }
            get { return _user; }
        }
        /// <summary>
        /// A second User link with its own column, tbSubstituteUser_ID, kept apart from user so
        /// that both can be recorded on one entry.
        /// </summary>
        [PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
        virtual public User substituteUser
        {
            set { _substituteUser = value; }
            get { return _substituteUser; }
        }
        #endregion

        #region Member variables

        private string _boForwardScheduleOfChangesHistoryEntryId = String.Empty;
        private string _changeText = String.Empty;
        private string _changeTextFallback = String.Empty;
        /// <summary>
        /// DateTime.MinValue until a creation time is assigned; the class does not stamp the
        /// current time itself.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        private string _field = String.Empty;
        private ForwardScheduleOfChanges _forwardScheduleOfChanges = null;
        private Task _task = null;
        private User _user = null;
        private User _substituteUser = null;

        #endregion
    }
}
