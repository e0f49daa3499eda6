using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default implementation of <see cref="IForwardScheduleOfChangesAndTaskRelationManager"/>.
    /// </summary>
    public class ForwardScheduleOfChangesAndTaskRelationManager : IForwardScheduleOfChangesAndTaskRelationManager
    {
        /// <summary>
        /// Thin pass-through to the relation DAO, injected by Spring.NET.
        /// </summary>
        private IForwardScheduleOfChangesAndTaskRelationDAO forwardScheduleOfChangesAndTaskRelationDAO;

        public IForwardScheduleOfChangesAndTaskRelationDAO ForwardScheduleOfChangesAndTaskRelationDAO
        {
            set { forwardScheduleOfChangesAndTaskRelationDAO = value; }
        }

        /// <summary>
        /// Adds a <see cref="ForwardScheduleOfChangesAndTaskRelation"/> to the database.
        /// </summary>
        /// <param name="_forwardScheduleOfChanges">the <see cref="ForwardScheduleOfChanges"/></param>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void AddForwardScheduleOfChangesAndTaskRelation(ForwardScheduleOfChanges _forwardScheduleOfChanges, Domain.Task _task)
        {
            // Inserts one schedule-to-task link; the handling of duplicates is left to the DAO.
            forwardScheduleOfChangesAndTaskRelationDAO.InsertForwardScheduleOfChangesAndTaskRelation(_forwardScheduleOfChanges, _task);
        }
        
        /// <summary>
        /// Deletes all <see cref="ForwardScheduleOfChangesAndTaskRelation"/>s of a specified <see cref="Domain.Task"/> from the database.
        /// </summary>
        /// <param name="_task">the <see cref="Domain.Task"/></param>
        public void DeleteAllForwardScheduleOfChangesAndTaskRelations(Domain.Task _task)
        {
            // Removes every schedule link of the task at once.
            forwardScheduleOfChangesAndTaskRelationDAO.DeleteAllForwardScheduleOfChangesAndTaskRelations(_task);
        }

        /// <summary>
        /// Gets the forward schedule of changes assigned to a given task.
        /// </summary>
        /// <param name="_task">The task.</param>
        /// <returns>a forward schedule of changes or null</returns>
        public ForwardScheduleOfChanges GetForwardScheduleOfChangesByTask(Domain.Task _task)
        {
            // Looks the schedule up through the relation table; returns null when the task has no
            // link.
            return forwardScheduleOfChangesAndTaskRelationDAO.GetForwardScheduleOfChangesByTask(_task);
        }
    }
}
