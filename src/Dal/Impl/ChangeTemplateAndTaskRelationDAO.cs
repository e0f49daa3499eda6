/*
 * Maintains the relation table between change templates and tasks: an insert adds one link, and
 * the delete removes all links of a task, whatever their template.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ChangeTemplateAndTaskRelationDAO : AbstractDAO, IChangeTemplateAndTaskRelationDAO
    {
        public void InsertChangeTemplateAndTaskRelation(ChangeTemplate _changeTemplate, Task _task)
        {
            Execute("INSERT INTO tbChangeTemplateAndTaskRelation (tbChangeTemplate_ID, tbTask_ID) VALUES (@p0, @p1)", _changeTemplate, _task);
        }

        public void DeleteAllChangeTemplateAndTaskRelations(Task _task)
        {
            Execute("DELETE FROM tbChangeTemplateAndTaskRelation WHERE tbTask_ID = @p0", _task);
        }
    }
}
