/*
 * Declares how ForwardScheduleOfChangesHistoryEntry records are saved and created for events on a
 * schedule. These events are its creation, saving and status changes, task status changes,
 * external update requests and comment updates. Entries also record relations between a master and
 * a child schedule. Entries for one schedule are read back as a DataTable by its numeric id.
 */
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IForwardScheduleOfChangesHistoryEntryManager
    {
        void SaveForwardScheduleOfChangesHistoryEntry(ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry);

        void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesCreated(
            ForwardScheduleOfChanges _forwardScheduleOfChanges);
        void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesStatusChanged(
            ForwardScheduleOfChanges _forwardScheduleOfChanges);
        void CreateForwardScheduleOfChangesHistoryEntryOnTaskStatusChange(ForwardScheduleOfChanges _forwardScheduleOfChanges,Task _task);

        DataTable GetForwardScheduleOfChangesHistoryEntriesForFSC(long _fscID);
        /// <summary>
        /// The master schedule comes first and the child second.
        /// </summary>
        void CreateForwardScheduleOfChangesHistoryEntriesForRelation(ForwardScheduleOfChanges _masterFSC, ForwardScheduleOfChanges _childFSC);
        void CreateForwardScheduleOfChangesHistoryEntryOnForwardScheduleOfChangesSaved(ForwardScheduleOfChanges _fsc);
        void CreateForwardScheduleOfChangesHistoryEntryOnTaskExternalUpdateRequest(Task _task, ForwardScheduleOfChanges _fsc, string _updateText);
        void CreateForwardScheduleOfChangesHistoryEntryOnTaskCommentUpdated(Task _task, ForwardScheduleOfChanges _forwardScheduleOfChanges, string _commentUpdate);
    }
}
