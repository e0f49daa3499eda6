/*
 * Maintains tbForwardScheduleOfChangesAndTaskRelation, which links tasks to forward schedules of
 * changes. Links are inserted one pair at a time, while deletion drops every link of a task at
 * once, so replacing a task's schedule takes a delete followed by an insert. The lookup joins the
 * link table back to the schedule row.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ForwardScheduleOfChangesAndTaskRelationDAO : AbstractDAO, IForwardScheduleOfChangesAndTaskRelationDAO
    {
        public void InsertForwardScheduleOfChangesAndTaskRelation(ForwardScheduleOfChanges _forwardScheduleOfChanges, Task _task)
        {
            Execute("INSERT INTO tbForwardScheduleOfChangesAndTaskRelation (tbForwardScheduleOfChanges_ID, tbTask_ID) VALUES (@p0, @p1)", _forwardScheduleOfChanges, _task);
        }

        public void DeleteAllForwardScheduleOfChangesAndTaskRelations(Task _task)
        {
            // Removes the task's links to every schedule, not to one chosen schedule.
            Execute("DELETE FROM tbForwardScheduleOfChangesAndTaskRelation WHERE tbTask_ID = @p0", _task);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the task has no schedule and
        /// IncorrectResultSizeDataAccessException when it has several.
        /// </summary>
        public ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Task _task)
        {
            return LoadSingle<ForwardScheduleOfChanges>("SELECT f.* FROM tbForwardScheduleOfChanges f JOIN tbForwardScheduleOfChangesAndTaskRelation r"
                                                        + " ON r.tbForwardScheduleOfChanges_ID = f.tbForwardScheduleOfChanges_ID WHERE r.tbTask_ID = @p0", _task);
        }
    }
}
