/*
 * Returns a DataTable for one case, with a flag for private rows and the sort column and sort
 * order passed as strings.
 */
using System.Data;

namespace CalsaVel.Data
{
    public interface ICaseAttachmentAndUserListDAO
    {
        DataTable LoadCaseAttachmentAndUserList(Domain.Case _case, bool _showPrivate, string _sortColumn, string _sortOrder);
    }
}
