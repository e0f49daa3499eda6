/*
 * Declares adding a link between a RequestForChange and a task, and removing the links of one
 * task.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IRequestForChangeAndTaskRelationManager
    {
        void AddRequestForChangeAndTaskRelation(RequestForChange _requestForChange, CalsaVel.Domain.Task _task);

        void DeleteAllRequestForChangeAndTaskRelations(CalsaVel.Domain.Task _task);
    }
}
