/*
 * Lists the solutions of one case, oldest first, with the login and names of the user who wrote
 * each; the LEFT JOIN keeps solutions whose user row is missing, with NULL names.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseSolutionAndUserListDAO : AbstractDAO, ICaseSolutionAndUserListDAO
    {
        public DataTable LoadCaseSolutionAndUserListByCase(Case _case)
        {
            return Query("SELECT s.*, u.loginName, u.firstName, u.lastName FROM tbCaseSolution s LEFT JOIN tbUser u ON u.tbUser_ID = s.tbUser_ID"
                         + " WHERE s.tbSupportCase_ID = @p0 ORDER BY s.dateCreated", _case);
        }
    }
}
