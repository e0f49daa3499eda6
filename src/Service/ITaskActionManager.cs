using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Task actions are identified by name; a task holds a list of action names.
    /// </summary>
    public interface ITaskActionManager
    {
        List<string> GetTaskActionNames(long taskId);
        List<string> GetTaskActionNames(Task task);
        /// <summary>
        /// Sets the task's action list by ID from the given names.
        /// </summary>
        void SetTaskActions(long taskId, IList<string> actionNames);
        /// <summary>
        /// Invokes all task actions of the given task.
        /// </summary>
        /// <param name="taskToProcess"></param>
        void ProcessTask(Task taskToProcess);
        /// <summary>
        /// Returns every action name that can be assigned.
        /// </summary>
        ICollection<string> GetAllActionNames();
    }
}
