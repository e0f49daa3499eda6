using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Saving through this manager also runs the poll workflow, unlike a plain save.
    /// </summary>
    public interface IPollWorkflowManager
    {

        /// <summary>
        /// Saves the case poll and triggers the workflow logic.
        /// </summary>
        /// <param name="_casePoll"></param>
        void SaveCasePoll(CasePoll _casePoll);
    }
}
