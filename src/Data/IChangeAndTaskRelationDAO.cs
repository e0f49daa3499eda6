/*
 * Inserts a link between a change and a task, or deletes all change links of one task.
 */
namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for ChangeAndTask.
    /// </summary>
    public interface IChangeAndTaskRelationDAO
    {
        void InsertChangeAndTaskRelation(Domain.Change _change, Domain.Task _task);
        void DeleteAllChangeAndTaskRelations(Domain.Task _task);
        
    }
}
