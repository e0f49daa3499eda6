/*
 * Clears and adds the links of a case to case types in tbSupportCaseAndCaseType, with the Case
 * bound as its id.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAndCaseTypeRelationDAO : AbstractDAO, ICaseAndCaseTypeRelationDAO
    {
        public void DeleteAllCaseTypeRelationsByCase(Case _case)
        {
            Execute("DELETE FROM tbSupportCaseAndCaseType WHERE tbSupportCase_ID = @p0", _case);
        }

        public void InsertCaseAndCaseTypeRelationByCaseTypeBoId(Case _case, string _boCaseTypeId)
        {
            // The type id is looked up by business id inside INSERT ... SELECT, so an unknown
            // business id inserts no row and raises no error.
            Execute("INSERT INTO tbSupportCaseAndCaseType (tbSupportCase_ID, tbCaseType_ID) SELECT @p0, tbCaseType_ID FROM tbCaseType WHERE boCaseTypeId = @p1",
                    _case, _boCaseTypeId);
        }
    }
}
