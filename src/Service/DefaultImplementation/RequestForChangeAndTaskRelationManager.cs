using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default implementation of <see cref="IRequestForChangeAndTaskRelationManager"/>.
    /// </summary>
    public class RequestForChangeAndTaskRelationManager : IRequestForChangeAndTaskRelationManager
    {
        /// <summary>
        /// Thin pass-through to the relation DAO, injected by Spring.NET; it must be set before any
        /// call.
        /// </summary>
        private IRequestForChangeAndTaskRelationDAO requestForChangeAndTaskRelationDAO;

        public IRequestForChangeAndTaskRelationDAO RequestForChangeAndTaskRelationDAO
        {
            set { requestForChangeAndTaskRelationDAO = value; }
        }

        /// <summary>
        /// Adds a <see cref="RequestForChangeAndTaskRelation"/> to the database.
        /// </summary>
        /// <param name="_requestForChange">the <see cref="RequestForChange"/></param>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void AddRequestForChangeAndTaskRelation(RequestForChange _requestForChange, Domain.Task _task)
        {
            // Inserts one link between the request for change and the task; duplicates are left to
            // the DAO.
            requestForChangeAndTaskRelationDAO.InsertRequestForChangeAndTaskRelation(_requestForChange, _task);
        }
        
        /// <summary>
        /// Deletes all <see cref="RequestForChangeAndTaskRelation"/>s of a specified <see cref="Domain.Task"/> from the database.
        /// </summary>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void DeleteAllRequestForChangeAndTaskRelations(Domain.Task _task)
        {
            // Removes every request-for-change link of the task, not a single one.
            requestForChangeAndTaskRelationDAO.DeleteAllRequestForChangeAndTaskRelations(_task);
        }
    }
}
