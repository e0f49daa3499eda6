/*
 * Loads a task header by id and saves one, handing both jobs to the base class's generic helpers.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class TaskHeaderDAO : AbstractDAO, ITaskHeaderDAO
    {
        public TaskHeader Load(long _taskHeaderId)
        {
            return LoadById<TaskHeader>(_taskHeaderId);
        }

        public void Save(TaskHeader _taskHeader)
        {
            SaveObject(_taskHeader);
        }
    }
}
