using log4net;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Service
{
    /// <summary>
    /// List of methods to manage the TaskWorkFlows.
    /// </summary>
    public interface ITaskWorkflowManager
    {
        /// <summary>
        /// Deletes task and its relations.
        /// </summary>
        /// <param name="_task"></param>
        void DeleteTaskAndRelations(Task _task);

        /// <summary>
        /// Saves the task, the business object which originates the task and also the relation.
        /// </summary>
        void SaveTask(Task _task, Persistent _businessObject);

        /// <summary>
        /// Saves a SyncMessage because a task is saved or deleted
        /// </summary>
        string UpdateTicket(string Reference_Key, string TK_Case_ID, string TH_Action_Log, string TK_Status, string RI_Flag_Notification, string G_Priority, string SY_Last_Modified_Date, ILog log);

        /// <summary>
        /// Saves the given task.
        /// </summary>
        void SaveTask(Task task);

        /// <summary>
        /// Deletes the given task.
        /// </summary>
        void DeleteTask(Task task);
    }
}
