using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Workflow interface to save, update or delete objects of the 
    /// database and trigger necessary events.
    /// </summary>
    public interface ITimeTrackingWorkflowManager
    {
        /// <summary>
        /// Saves a timeTracking to the database.
        /// </summary>
        /// <param name="_timeTracking">timeTracking which should be saved.</param>
        void SaveTimeTracking(TimeTracking _timeTracking);

        /// <summary>
        /// Deletes a timeTracking from the database.
        /// </summary>
        /// <param name="_timeTracking">timeTracking which should be deleted.</param>
        void DeleteTimeTracking(TimeTracking _timeTracking);
    }
}
