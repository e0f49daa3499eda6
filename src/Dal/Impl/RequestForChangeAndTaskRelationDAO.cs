/*
 * Maintains the link rows between requests for change and tasks with plain SQL statements.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class RequestForChangeAndTaskRelationDAO : AbstractDAO, IRequestForChangeAndTaskRelationDAO
    {
        public void InsertRequestForChangeAndTaskRelation(RequestForChange _requestForChange, Task _task)
        {
            Execute("INSERT INTO tbRequestForChangeAndTaskRelation (tbRequestForChange_ID, tbTask_ID) VALUES (@p0, @p1)", _requestForChange, _task);
        }

        public void DeleteAllRequestForChangeAndTaskRelations(Task _task)
        {
            // Removes every link of the task at once, whichever request it points to.
            Execute("DELETE FROM tbRequestForChangeAndTaskRelation WHERE tbTask_ID = @p0", _task);
        }
    }
}
