/*
 * Declares ForwardScheduleOfChanges-Task links: adding one, removing all for a task, and finding a
 * task's schedule.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IForwardScheduleOfChangesAndTaskRelationManager
    {
        void AddForwardScheduleOfChangesAndTaskRelation(ForwardScheduleOfChanges _forwardScheduleOfChanges, Task _task);
        void DeleteAllForwardScheduleOfChangesAndTaskRelations(Task _task);
        ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Task _task);
    }
}
