/*
 * Links tasks to named actions, each name keyed to a configured task processor. Names are checked
 * against the processor map when stored and looked up again when a task is processed, so only
 * processors in the map are ever run.
 */
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class TaskActionManager : ITaskActionManager
    {
        private Dictionary<string, ITaskProcessor> _taskProcessors;
        private ITaskActionDAO _taskActionDAO;

        internal Dictionary<string, ITaskProcessor> TaskProcessors
        {
            set { _taskProcessors = value; }
        }

        public ITaskActionDAO TaskActionDAO
        {
            set { _taskActionDAO = value; }
        }

        public List<string> GetTaskActionNames(long taskId)
        {
            return _taskActionDAO.GetTaskActionNames(taskId);
        }

        public List<string> GetTaskActionNames(Task task)
        {
            return _taskActionDAO.GetTaskActionNames(task.Id);
        }

        public void SetTaskActions(long taskId, IList<string> actionNames)
        {
            var processorNames = new List<string>();
            // Names with no configured processor are dropped silently, so the stored list can be
            // shorter than the input.
            foreach (var name in actionNames)
            {
                // Store only the task processors configured
                if (_taskProcessors.ContainsKey(name))
                {
                    processorNames.Add(name);
                }
            }
            _taskActionDAO.SetTaskActions(taskId, processorNames);
        }

        public void ProcessTask(Task taskToProcess)
        {
            var processorNames = GetTaskActionNames(taskToProcess);
            foreach (var name in processorNames)
            {
                ITaskProcessor processor;
                // Processors run in the order the DAO returns the names; a name whose processor
                // has since left the map leaves processor null and is skipped.
                _taskProcessors.TryGetValue(name, out processor);
                if (processor != null)
                {
                    processor.Process(taskToProcess);
                }
            }
        }

        public ICollection<string> GetAllActionNames()
        {
            // Returns the map's live key collection, not a copy.
            return _taskProcessors.Keys;
        }
    }
}
