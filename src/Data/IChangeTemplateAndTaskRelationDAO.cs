/*
 * Inserts a link between a change template and a task, or deletes all change-template links of one
 * task, with the same shape as IChangeAndTaskRelationDAO.
 */
namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for ChangeTemplateAndTask.
    /// </summary>
    public interface IChangeTemplateAndTaskRelationDAO
    {
        void InsertChangeTemplateAndTaskRelation(Domain.ChangeTemplate _changeTemplate, Domain.Task _task);
        void DeleteAllChangeTemplateAndTaskRelations(Domain.Task _task);

    }
}
