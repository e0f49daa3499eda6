/*
 * Keeps the action names of a task: they are read back sorted by name and replaced as a whole.
 */
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The action names of a task are rows of tbTaskAction.
    /// </summary>
    public class TaskActionDAO : AbstractDAO, ITaskActionDAO
    {
        public List<string> GetTaskActionNames(long _taskId)
        {
            List<string> names = new List<string>();
            foreach (DataRow row in Query("SELECT actionName FROM tbTaskAction WHERE tbTask_ID = @p0 ORDER BY actionName", _taskId).Rows)
            {
                names.Add((string)row["actionName"]);
            }
            return names;
        }

        public void SetTaskActions(long _taskId, IList<string> _actionNames)
        {
            // Deleting first makes the call replace the old names, so an empty list leaves the
            // task with none.
            Execute("DELETE FROM tbTaskAction WHERE tbTask_ID = @p0", _taskId);
            foreach (string name in _actionNames)
            {
                // There is one insert per name, in list order.
                Execute("INSERT INTO tbTaskAction (tbTask_ID, actionName) VALUES (@p0, @p1)", _taskId, name);
            }
        }
    }
}
