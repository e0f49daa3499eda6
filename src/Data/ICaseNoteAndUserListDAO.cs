/*
 * Returns one case's note rows as a DataTable, with a flag for private notes.
 */
using System.Data;

namespace CalsaVel.Data
{
    public interface ICaseNoteAndUserListDAO
    {
        DataTable LoadCaseNoteAndUserListAndOrderByDateCreated(Domain.Case _case, bool _showPrivate);
    }
}
