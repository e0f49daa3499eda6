/*
 * Fixed status texts for external tasks; the values keep their spaces and capitals, e.g. "Work In
 * Progress".
 */
namespace CalsaVel.Service
{
    public class ExternalTaskStatuses
    {
        public const string TASKSTATUS_ASSIGNED = "Assigned";
        public const string TASKSTATUS_WORK_IN_PROGRESS = "Work In Progress";
        public const string TASKSTATUS_PENDING = "Pending";
        public const string TASKSTATUS_RESOLVED = "Resolved";
    }
}
