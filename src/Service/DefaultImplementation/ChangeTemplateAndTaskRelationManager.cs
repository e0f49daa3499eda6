/*
 * Passes requests to link a change template to a task, or to remove all such links of a task,
 * straight through to a data access object. That object arrives through a write-only setter and
 * must be set before either method is called.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	public class ChangeTemplateAndTaskRelationManager : IChangeTemplateAndTaskRelationManager
	{
		private IChangeTemplateAndTaskRelationDAO changeTemplateAndTaskRelationDAO;

		#region IChangeTemplateAndTaskRelationManager members

		public IChangeTemplateAndTaskRelationDAO ChangeTemplateAndTaskRelationDAO
		{
			set
			{
				changeTemplateAndTaskRelationDAO = value;
			}
		}

		public void AddChangeTemplateAndTaskRelation(ChangeTemplate _changeTemplate, Task _task)
		{
			changeTemplateAndTaskRelationDAO.InsertChangeTemplateAndTaskRelation(_changeTemplate, _task);
		}

		public void DeleteAllChangeTemplateAndTaskRelations(Task _task)
		{
			changeTemplateAndTaskRelationDAO.DeleteAllChangeTemplateAndTaskRelations(_task);
		}

		#endregion
	}
}
