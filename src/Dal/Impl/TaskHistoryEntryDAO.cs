using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class TaskHistoryEntryDAO : AbstractDAO, ITaskHistoryEntryDAO
    {
        public void Save(TaskHistoryEntry _entry)
        {
            SaveObject(_entry);
        }

        /// <summary>
        /// The entries of the task, oldest first, with the names of their user and substitute user.
        /// </summary>
        public DataTable LoadHistoryEntriesByTaskId(long _taskId)
        {
            return Query("SELECT h.*, u.loginName, u.firstName, u.lastName, s.loginName AS substituteLoginName, s.firstName AS substituteFirstName, s.lastName AS substituteLastName"
                         + " FROM tbTaskHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser s ON s.tbUser_ID = h.tbSubstituteUser_ID"
                         + " WHERE h.tbTask_ID = @p0 ORDER BY h.dateCreated, h.tbTaskHistoryEntry_ID", _taskId);
        }

        /// <summary>
        /// The user (or the substitute user) of the task's latest entry of the field that set the
        /// status; throws EmptyResultDataAccessException when there is no such entry or user.
        /// </summary>
        public User LoadUserFromLastStatusChangedHistoryEntry(long _taskId, int _taskStatus, string _statusHistoryEntryField, bool _substituteUser)
        {
            return LoadSingle<User>("SELECT u.* FROM tbUser u WHERE u.tbUser_ID = (SELECT " + (_substituteUser ? "h.tbSubstituteUser_ID" : "h.tbUser_ID")
                                    + " FROM tbTaskHistoryEntry h WHERE h.tbTask_ID = @p0 AND h.field = @p1 AND h.changeText = @p2 ORDER BY h.dateCreated DESC, h.tbTaskHistoryEntry_ID DESC LIMIT 1)",
                _taskId, _statusHistoryEntryField, _taskStatus.ToString());
        }
    }
}
