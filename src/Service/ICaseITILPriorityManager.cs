/*
 * Declares storage operations for links between a case and ITIL priorities: lookup by id or by
 * case and priority pair, save, list per case, and a bulk delete.
 */
namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseITILPriorityManager.
	/// </summary>
	public interface ICaseITILPriorityManager
	{
		CalsaVel.Domain.CaseITILPriority GetCaseITILPriorityById(long _id);

		CalsaVel.Domain.CaseITILPriority GetCaseITILPriorityByCaseAndITILPriority(CalsaVel.Domain.Case _case, CalsaVel.Domain.ITILPriority _iTILPriority);

		void SaveCaseITILPriority(CalsaVel.Domain.CaseITILPriority _iTILPriority);

		/// <summary>
		/// The retained priorities arrive as a non-generic IList.
		/// </summary>
		void DeleteCaseITILPrioritiesExceptProvidedITILPriorities(CalsaVel.Domain.Case _case, System.Collections.IList _retainedITILPriorities);

		System.Collections.IList GetCaseITILPrioritiesByCase(CalsaVel.Domain.Case _case);
	}
}
