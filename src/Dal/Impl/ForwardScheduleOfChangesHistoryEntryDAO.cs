/*
 * Stores history entries of forward schedules of changes and reads them back for display. Saving
 * goes through the inherited SaveObject. Reading returns a DataTable that joins each entry to its
 * user, its substitute user and its task.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ForwardScheduleOfChangesHistoryEntryDAO : AbstractDAO, IForwardScheduleOfChangesHistoryEntryDAO
    {
        public void Save(ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry)
        {
            SaveObject(_forwardScheduleOfChangesHistoryEntry);
        }

        /// <summary>
        /// The schedule's entries, oldest first, with the names of their user and substitute user
        /// and the title of their task.
        /// </summary>
        public DataTable LoadForwardScheduleOfChangesHistoryEntriesByFSCId(long _fscID)
        {
            // The LEFT JOINs keep entries that have no user, substitute or task, with NULL in
            // those columns. The entry id breaks ties between entries with the same dateCreated.
            return Query("SELECT h.*, u.loginName, u.firstName, u.lastName, s.loginName AS substituteLoginName, s.firstName AS substituteFirstName,"
                         + " s.lastName AS substituteLastName, t.boTaskId, t.title AS taskTitle FROM tbForwardScheduleOfChangesHistoryEntry h"
                         + " LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser s ON s.tbUser_ID = h.tbSubstituteUser_ID LEFT JOIN tbTask t ON t.tbTask_ID = h.tbTask_ID"
                         + " WHERE h.tbForwardScheduleOfChanges_ID = @p0 ORDER BY h.dateCreated, h.tbForwardScheduleOfChangesHistoryEntry_ID", _fscID);
        }
    }
}
