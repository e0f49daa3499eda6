namespace CalsaVel.Service
{
    /// <summary>
    /// Status values of planned appointments (tasks).
    /// </summary>
    public static class TaskStatusManager
    {
        /// <summary>
        /// Abgelehnt (rejected) is set on an ongoing appointment whose assignee became unavailable;
        /// 0 stays for the ongoing state.
        /// </summary>
        public enum AppointmentPlannedStatus
        {
            Abgelehnt = 1
        }
    }
}
