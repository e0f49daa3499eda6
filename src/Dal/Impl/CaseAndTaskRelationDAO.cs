/*
 * Links tasks to cases in tbCaseAndTaskRelation, adding one row per insert.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAndTaskRelationDAO : AbstractDAO, ICaseAndTaskRelationDAO
    {
        public void InsertCaseAndTaskRelation(Case _case, Task _task)
        {
            Execute("INSERT INTO tbCaseAndTaskRelation (tbSupportCase_ID, tbTask_ID) VALUES (@p0, @p1)", _case, _task);
        }

        public void DeleteAllCaseAndTaskRelations(Task _task)
        {
            // Removes every case link of the task at once, whichever cases they point to.
            Execute("DELETE FROM tbCaseAndTaskRelation WHERE tbTask_ID = @p0", _task);
        }
    }
}
