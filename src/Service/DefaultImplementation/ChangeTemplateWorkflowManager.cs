/*
 * Deletes a change template together with its tasks inside one Spring transaction, using the three
 * injected managers, which must all be set before the call. Each task loses its template relations
 * before it is deleted, and the template itself is deleted last.
 */
using System.Collections;
using CalsaVel.Service;
using CalsaVel.Domain;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Summary description for ChangeTemplateWorkflowManager.
    /// </summary>
    public class ChangeTemplateWorkflowManager : IChangeTemplateWorkflowManager
    {
        private IChangeTemplateAndTaskRelationManager changeTemplateAndTaskRelationManager;
        private IChangeTemplateManager changeTemplateManager;
        private ITaskManager taskManager;

        public IChangeTemplateAndTaskRelationManager ChangeTemplateAndTaskRelationManager
        {
            set { this.changeTemplateAndTaskRelationManager = value; }
        }

        public IChangeTemplateManager ChangeTemplateManager
        {
            set { this.changeTemplateManager = value; }
        }

        public ITaskManager TaskManager
        {
            set { this.taskManager = value; }
        }

        [Transaction]
        public void DeleteChangeTemplateAndTasks(ChangeTemplate _changeTemplate)
        {
            IList tmp_taskOfChangeTemplateList = this.taskManager.GetTasksOfChangeTemplate(_changeTemplate);

            // Entries that are not Task instances are skipped by the as-cast and the null check.
            for (int i = 0; i < tmp_taskOfChangeTemplateList.Count; i++)
            {
                Task tmp_task = tmp_taskOfChangeTemplateList[i] as Task;
                
                if(tmp_task != null)
                {
                    // Relations are removed before the task itself, so no relation still refers to
                    // the task when DeleteTask runs.
                    this.changeTemplateAndTaskRelationManager.DeleteAllChangeTemplateAndTaskRelations(tmp_task);
                    this.taskManager.DeleteTask(tmp_task);
                }
            }

            this.changeTemplateManager.DeleteChangeTemplate(_changeTemplate);
        }
    }
}
