/*
 * Passes case-to-task relation writes straight to an injected DAO. One call inserts a single
 * case/task pair and the other removes every relation of a task. The DAO must be set before either
 * call.
 */
using System;
using log4net;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Service;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    [Obsolete]
    public class CaseAndTaskRelationManager : ICaseAndTaskRelationManager
    {
        private ICaseAndTaskRelationDAO caseAndTaskRelationDAO;
        public ICaseAndTaskRelationDAO CaseAndTaskRelationDAO
        {
            set { this.caseAndTaskRelationDAO = value; }
        }

        public void AddCaseAndTaskRelation(Case _case, Task _task)
        {
            caseAndTaskRelationDAO.InsertCaseAndTaskRelation(_case, _task);
        }

        public void DeleteAllCaseAndTaskRelations(Task _task)
        {
            caseAndTaskRelationDAO.DeleteAllCaseAndTaskRelations(_task);
        }
    }
}
