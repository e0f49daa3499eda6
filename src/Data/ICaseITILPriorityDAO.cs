/*
 * Stores ITIL priorities per case: load by id or by a case and priority pair, save, list for one
 * case, and a bulk delete.
 */
namespace CalsaVel.Data
{
    public interface ICaseITILPriorityDAO
    {
        Domain.CaseITILPriority LoadById(long _Id);

        Domain.CaseITILPriority LoadByCaseAndITILPriority(Domain.Case _case, Domain.ITILPriority _ITILPrioritiy);

        void Save(Domain.CaseITILPriority _itilPriority);

        /// <summary>
        /// Deletes the case's entries other than those in _retainedITILPriorities, so the list
        /// passed in names the entries that are kept.
        /// </summary>
        void DeleteCaseITILPrioritiesExceptProvidedITILPriorities(Domain.Case _case, System.Collections.IList _retainedITILPriorities);

        System.Collections.IList LoadCaseITILPrioritiesByCase(Domain.Case _case);
    }
}
