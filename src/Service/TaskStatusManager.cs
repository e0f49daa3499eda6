namespace CalsaVel.Service
{
    /// <summary>
    /// Status values of planned appointments (tasks).
    /// </summary>
    public static class TaskStatusManager
    {
        /// <summary>
        /// Abgelehnt (rejected) is written into the task status of an appointment whose assignee
        /// became unavailable, like Task.AppointmentCreatingState.
        /// </summary>
        public enum AppointmentPlannedStatus
        {
            Abgelehnt = Domain.TaskStatus.cancelled
        }
    }
}
