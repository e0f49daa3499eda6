using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICaseEscalationManager.
    /// </summary>
    public interface ICaseEscalationManager
    {
        /// <summary>
        /// Restarts the escalation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_enableWorkingTimes">if set to <c>true</c> [enable working times].</param>
        void RestartEscalation(CalsaVel.Domain.Case _case, bool _enableWorkingTimes);

        /// <summary>
        /// Updates the case escalation dates.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_enableWorkingTimes">if set to <c>true</c> [enable working times].</param>
        void UpdateCaseEscalationDates(CalsaVel.Domain.Case _case, bool _enableWorkingTimes);

        /// <summary>
        /// Updates the case escalation dates on resume.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_enableWorkingTimes">if set to <c>true</c> [enable working times].</param>
        void UpdateCaseEscalationDatesOnResume(CalsaVel.Domain.Case _case, bool _enableWorkingTimes);
    }
}
