using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface ICaseTemplateWorkflowManager
    /// </summary>
    public interface ICaseTemplateWorkflowManager:ICaseWorkflowManager
    {
        /// <summary>
        /// Saves the case with status workflow.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void SaveCaseWithStatusWorkflow(CalsaVel.Domain.Case _case);

    }
}
