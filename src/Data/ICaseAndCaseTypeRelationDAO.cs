/*
 * Removes all case-type links of a case, or adds one link by the type's string id.
 */
namespace CalsaVel.Data
{
    public interface ICaseAndCaseTypeRelationDAO
    {
        void DeleteAllCaseTypeRelationsByCase(Domain.Case _case);

        void InsertCaseAndCaseTypeRelationByCaseTypeBoId(Domain.Case _case, string _boCaseTypeId);

    }
}
