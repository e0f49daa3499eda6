using CalsaVel.Support;
using CalsaVel.Domain;


namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseAndCaseTypeRelationManager.
	/// </summary>
    public interface ICaseAndCaseTypeRelationManager
    {
        /// <summary>
        /// Deletes all case type relations by case.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void DeleteAllCaseTypeRelationsByCase(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Inserts the case and case type relation by case type bo id.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_boCaseTypeId">The _bo case type id.</param>
        void InsertCaseAndCaseTypeRelationByCaseTypeBoId(CalsaVel.Domain.Case _case, string _boCaseTypeId);
    }
}
