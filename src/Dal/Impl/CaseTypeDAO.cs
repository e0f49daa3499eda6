/*
 * Lists the case types linked to a problem through the tbSupportCaseAndCaseType relation table,
 * ordered by bo id; the problem is bound as @p0 against the relation's tbSupportCase_ID.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseTypeDAO : AbstractDAO, ICaseTypeDAO
    {
        public IList LoadCaseTypesByProblem(Problem _problem)
        {
            return LoadCollection<CaseType>("SELECT t.* FROM tbCaseType t JOIN tbSupportCaseAndCaseType r ON r.tbCaseType_ID = t.tbCaseType_ID"
                                            + " WHERE r.tbSupportCase_ID = @p0 ORDER BY t.boCaseTypeId", _problem);
        }
    }
}
