/*
 * Declares workflow steps for a ForwardScheduleOfChanges: saving one, or creating one from a
 * Change with a responsible User and optionally a releaser; both creators return a long.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IForwardScheduleOfChangesWorkflow.
    /// </summary>
    public interface IForwardScheduleOfChangesWorkflow
    {
        void SaveForwardScheduleOfChange(ForwardScheduleOfChanges _forwardScheduleOfChanges);
        long CreateForwardScheduleOfChangesFromChange(Change _change, User _fscResponsible);
        long CreateForwardScheduleOfChangesFromChangeAndSetChangeToApproved(Change _change, User _changeReleaser, User _fscResponsible);
    }
}
