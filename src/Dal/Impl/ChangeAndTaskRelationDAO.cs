/*
 * Adds and removes rows of the change-to-task relation table: each insert links one change to one
 * task, and the delete removes every link of a task, whatever its change.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ChangeAndTaskRelationDAO : AbstractDAO, IChangeAndTaskRelationDAO
    {
        public void InsertChangeAndTaskRelation(Change _change, Task _task)
        {
            Execute("INSERT INTO tbChangeAndTaskRelation (tbChange_ID, tbTask_ID) VALUES (@p0, @p1)", _change, _task);
        }

        public void DeleteAllChangeAndTaskRelations(Task _task)
        {
            Execute("DELETE FROM tbChangeAndTaskRelation WHERE tbTask_ID = @p0", _task);
        }
    }
}
