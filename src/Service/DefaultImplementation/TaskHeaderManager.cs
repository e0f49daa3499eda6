/*
 * Loads and saves task headers by passing each call straight to the injected task header DAO,
 * which must be set before either method is used.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class TaskHeaderManager : ITaskHeaderManager
    {
        private ITaskHeaderDAO _taskHeaderDAO;

        public ITaskHeaderDAO TaskHeaderDAO
        {
            set { _taskHeaderDAO = value; }
        }

        public TaskHeader Load(long taskHeaderId)
        {
            return _taskHeaderDAO.Load(taskHeaderId);
        }

        public void Save(TaskHeader taskHeader)
        {
            _taskHeaderDAO.Save(taskHeader);
        }
    }
}
