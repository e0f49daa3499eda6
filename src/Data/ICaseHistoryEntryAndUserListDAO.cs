/*
 * Returns a DataTable of history rows for one case, ordered by creation date.
 */
using System.Data;

namespace CalsaVel.Data
{
    public interface ICaseHistoryEntryAndUserListDAO
    {
        DataTable LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(Domain.Case _case);
    }
}
