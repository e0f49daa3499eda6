using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default implementation of <see cref="IChangeAndTaskRelationManager"/>.
    /// </summary>
    public class ChangeAndTaskRelationManager : IChangeAndTaskRelationManager
    {
        /// <summary>
        /// Thin pass-through to the relation DAO; the DAO is injected by Spring.NET and must be set
        /// before use.
        /// </summary>
        private IChangeAndTaskRelationDAO changeAndTaskRelationDAO;

        public IChangeAndTaskRelationDAO ChangeAndTaskRelationDAO
        {
            set { changeAndTaskRelationDAO = value; }
        }

        /// <summary>
        /// Adds a <see cref="ChangeAndTaskRelation"/> to the database.
        /// </summary>
        /// <param name="_change">the <see cref="Change"/></param>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void AddChangeAndTaskRelation(Change _change, Domain.Task _task)
        {
            // Inserts one link between the change and the task; whether a repeated pair is
            // rejected is left to the DAO.
            changeAndTaskRelationDAO.InsertChangeAndTaskRelation(_change, _task);
        }
        
        /// <summary>
        /// Deletes all <see cref="ChangeAndTaskRelation"/>s of a specified <see cref="Domain.Task"/> from the database.
        /// </summary>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void DeleteAllChangeAndTaskRelations(Domain.Task _task)
        {
            // Removes every change link of the task, not just one.
            changeAndTaskRelationDAO.DeleteAllChangeAndTaskRelations(_task);
        }
    }
}
