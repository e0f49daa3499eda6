/*
 * Returns one case's solution rows as a DataTable.
 */
using System.Data;

namespace CalsaVel.Data
{
    public interface ICaseSolutionAndUserListDAO
    {
        DataTable LoadCaseSolutionAndUserListByCase(Domain.Case _case);
    }
}
