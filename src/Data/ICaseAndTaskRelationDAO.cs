/*
 * Inserts one case-task link or removes every case link of a task; the interface carries the
 * Obsolete attribute.
 */
using System;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseAndTask.
    /// </summary>
    [Obsolete]
    public interface ICaseAndTaskRelationDAO
    {
        void InsertCaseAndTaskRelation(Domain.Case _case, Domain.Task _task);
        void DeleteAllCaseAndTaskRelations(Domain.Task _task);
    }
}
