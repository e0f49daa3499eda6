/*
 * Records history entries for forward schedules of changes. Each public Create method except the
 * comment-update one gets base data from the private builder, sets a field key and usually a
 * change text, then passes the entry to SaveForwardScheduleOfChangesHistoryEntry, which fills an
 * empty fallback text and hands the entry to the DAO. The builder reads the current and original
 * user from the injected user context manager, so both setters must run before those methods are
 * used. The comment-update method builds its entry directly and takes its user from the task.
 * GetForwardScheduleOfChangesHistoryEntriesForFSC returns the DAO's table for one schedule id
 * unchanged.
 */
using System;

using System.Data;

using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Default implementation of the <see cref="IForwardScheduleOfChangesHistoryEntryManager"/> interface.
	/// </summary>
	public class ForwardScheduleOfChangesHistoryEntryManager : IForwardScheduleOfChangesHistoryEntryManager
	{
		/// <summary>
		/// Target of every save and the source of the history table returned for a schedule id.
		/// </summary>
		private IForwardScheduleOfChangesHistoryEntryDAO forwardScheduleOfChangesHistoryEntryDAO;
        /// <summary>
        /// Read only by the builder, which takes the current and original user from it on each
        /// call.
        /// </summary>
        private IUserContextManager userContextManager;

        public IForwardScheduleOfChangesHistoryEntryDAO ForwardScheduleOfChangesHistoryEntryDAO
		{
			set { forwardScheduleOfChangesHistoryEntryDAO = value; }
		}

		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}
        
        /// <summary>
        /// Saves a <see cref="CalsaVel.Domain.ForwardScheduleOfChangesHistoryEntry"/> to the database.
        /// </summary>
        /// <param name="_forwardScheduleOfChangesHistoryEntry">the <see cref="CalsaVel.Domain.ForwardScheduleOfChangesHistoryEntry"/></param>
        public void SaveForwardScheduleOfChangesHistoryEntry(ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry)
        {
            // Only an empty fallback is replaced, so a fallback a caller already set is kept; for
            // example changeText "X" with fallback "" stores "X" in both.
            if (_forwardScheduleOfChangesHistoryEntry.changeTextFallback.Equals(String.Empty))
            {
                _forwardScheduleOfChangesHistoryEntry.changeTextFallback = _forwardScheduleOfChangesHistoryEntry.changeText;
            }
            forwardScheduleOfChangesHistoryEntryDAO.Save(_forwardScheduleOfChangesHistoryEntry);
        }
        
        /// <summary>
        /// Creates and stores a FSCHE on creation of the forward schedule of changes.
		/// </summary>
		/// <param name="_forwardScheduleOfChanges">the forward schedule of changes.</param>
		public void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesCreated(ForwardScheduleOfChanges _forwardScheduleOfChanges)
		{
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_forwardScheduleOfChanges);
            // The builder leaves changeText unset here, and its UTC-now date is overwritten with
            // the schedule's own creation date so this entry carries the same timestamp as the
            // schedule.
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Created";
            _forwardScheduleOfChangesHistoryEntry.dateCreated = _forwardScheduleOfChanges.dateCreated;
			SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
		}

        /// <summary>
        /// Creates and stores a FSCHE on status changes.
        /// </summary>
        /// <param name="_forwardScheduleOfChanges">the forward schedule of changes.</param>
        public void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesStatusChanged(ForwardScheduleOfChanges _forwardScheduleOfChanges)
        {
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_forwardScheduleOfChanges);
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Status";
            // The status is stored as its string form; the entry keeps the builder's UTC-now date.
            _forwardScheduleOfChangesHistoryEntry.changeText = _forwardScheduleOfChanges.status.ToString();
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
        }
        
        /// <summary>
        /// Creates and stores a FSCHE on task status change.
        /// </summary>
        /// <param name="_forwardScheduleOfChanges">the forward schedule of changes.</param>
        /// <param name="_task">the task whose status changed.</param>
        public void CreateForwardScheduleOfChangesHistoryEntryOnTaskStatusChange(ForwardScheduleOfChanges _forwardScheduleOfChanges, Task _task)
        {
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_forwardScheduleOfChanges);
            // Linking the task lets the entry be attributed to a task as well as to the schedule.
            _forwardScheduleOfChangesHistoryEntry.task = _task;
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Task.Status.Changed";
            _forwardScheduleOfChangesHistoryEntry.changeText = _task.status.ToString();
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
         }

        /// <summary>
        /// Creates and stores a FSCHE for externalUpdate requests.
        /// </summary>
        /// <param name="_task">the task which received the update.</param>
        /// <param name="_fsc">the Fsc which is related to the task.</param>
        /// <param name="_updateText">appended text.</param>
        public void CreateForwardScheduleOfChangesHistoryEntryOnTaskExternalUpdateRequest(Task _task, ForwardScheduleOfChanges _fsc, string _updateText)
        {
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_fsc);
            _forwardScheduleOfChangesHistoryEntry.task = _task;
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Task.ExternalUpdateRequest";
            _forwardScheduleOfChangesHistoryEntry.changeText = _updateText;
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
        }

        /// <summary>
        /// Creates a FSC History Entry from the given fsc with base data - field, changeText and dateCreated should be newly set.
        /// </summary>
        /// <param name="_forwardScheduleOfChanges">The _forward schedule of changes.</param>
        /// <returns>FSC History Entry with desired properties</returns>
        private ForwardScheduleOfChangesHistoryEntry CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(ForwardScheduleOfChanges _forwardScheduleOfChanges)
        {
            // Base data: user, optional substitute user, schedule and a UTC-now date. Callers then
            // set field and, where needed, changeText, and may override dateCreated.
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = new ForwardScheduleOfChangesHistoryEntry();

            User _originalUser = userContextManager.OriginalUser;
            User _currentUser = userContextManager.CurrentUser;

            // The current user wins. The schedule's user is used only when there is no current
            // user and a schedule was passed. With neither, user stays unset.
            if (_currentUser != null)
            {
                _forwardScheduleOfChangesHistoryEntry.user = _currentUser;
            }
            else if (_forwardScheduleOfChanges != null)
            {
                _forwardScheduleOfChangesHistoryEntry.user = _forwardScheduleOfChanges.user;
            }

            // A substitute is recorded only when both users exist and their ids differ. For
            // example, original id 7 and current id 12 gives user 12 and substituteUser 7. Equal
            // ids, or either user null, leave substituteUser unset.
            if ((_originalUser != null) && (_currentUser != null) && (_originalUser.Id != _currentUser.Id))
            {
                // the current user is substituting another user -> place info that "substituteUser is substituted _by user" in the history entry
                _forwardScheduleOfChangesHistoryEntry.substituteUser = _originalUser;
            }

            _forwardScheduleOfChangesHistoryEntry.forwardScheduleOfChanges = _forwardScheduleOfChanges;
            // Set last so every entry from the builder has a date; the Created method replaces it.
            _forwardScheduleOfChangesHistoryEntry.dateCreated = DateTime.UtcNow;
            return _forwardScheduleOfChangesHistoryEntry;
        }

        /// <summary>
        /// Writes two entries, one per side of the relation. The master gets MasterOf with the
        /// child's bo id as text, and the child gets ChildOf with the master's bo id. Each is saved
        /// through its own call.
        /// </summary>
        public void CreateForwardScheduleOfChangesHistoryEntriesForRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC)
        {
			
            //create history entry on ForwardScheduleOfChanges
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_masterFSC);
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.MasterOf";
            _forwardScheduleOfChangesHistoryEntry.changeText = _childFSC.boForwardScheduleOfChangesId;
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);

            //create history entry on ChildForwardScheduleOfChanges
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry2 = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_childFSC);
            _forwardScheduleOfChangesHistoryEntry2.field = "ForwardScheduleOfChangesHistory.ChildOf";
            _forwardScheduleOfChangesHistoryEntry2.changeText = _masterFSC.boForwardScheduleOfChangesId;
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry2);

        }

        /// <summary>
        /// Passes the schedule id straight to the DAO; no user or mandator filter is applied here.
        /// </summary>
        public DataTable GetForwardScheduleOfChangesHistoryEntriesForFSC(long _fscID)
        {
            DataTable _forwardScheduleOfChangesHistoryEntries = forwardScheduleOfChangesHistoryEntryDAO.LoadForwardScheduleOfChangesHistoryEntriesByFSCId(_fscID);

            return _forwardScheduleOfChangesHistoryEntries;
        }

        /// <summary>
        /// Marks a save of the schedule; no change text is set, so the entry carries only the field
        /// key, users and date.
        /// </summary>
        public void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesSaved(ForwardScheduleOfChanges _fsc)
        {
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = CreateForwardScheduleOfChangesHistoryEntryFromForwardScheduleOfChanges(_fsc);
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Saved";
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
        }

        public void CreateForwardScheduleOfChangesHistoryEntryOnTaskCommentUpdated(Task _task, ForwardScheduleOfChanges _forwardScheduleOfChanges, string _commentUpdate)
        {
            // Built without the builder, so the user comes from the task, not the user context,
            // and no substitute user is recorded.
            ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry = new ForwardScheduleOfChangesHistoryEntry();
            _forwardScheduleOfChangesHistoryEntry.forwardScheduleOfChanges = _forwardScheduleOfChanges;
            _forwardScheduleOfChangesHistoryEntry.task = _task;
            // Null is turned into an empty string, so the stored changeText is never null on this
            // path.
            if ( String.IsNullOrEmpty(_commentUpdate))
            {
                _commentUpdate = String.Empty;
            }
            _forwardScheduleOfChangesHistoryEntry.changeText = _commentUpdate;
            _forwardScheduleOfChangesHistoryEntry.user = _task.user;
            _forwardScheduleOfChangesHistoryEntry.field = "ForwardScheduleOfChangesHistory.Task.Comment.Changed";
            // Round-tripping through a string uses the current culture's default date format. That
            // format has no fractional seconds, so the stored time is cut to whole seconds, and
            // the parsed value no longer has UTC kind.
            string _dateFromDatabase = DateTime.UtcNow.ToString();
            _forwardScheduleOfChangesHistoryEntry.dateCreated = Convert.ToDateTime(_dateFromDatabase);


            // Uses the shared save so an empty fallback text gets the comment text too.
            SaveForwardScheduleOfChangesHistoryEntry(_forwardScheduleOfChangesHistoryEntry);
        }

    }
}
