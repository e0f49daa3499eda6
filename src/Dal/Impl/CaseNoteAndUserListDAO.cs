/*
 * Lists the notes of one case with the login and name of their user, oldest first, with private
 * notes included only on request.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseNoteAndUserListDAO : AbstractDAO, ICaseNoteAndUserListDAO
    {
        public DataTable LoadCaseNoteAndUserListAndOrderByDateCreated(Case _case, bool _showPrivate)
        {
            // With @p1 true the OR always holds and every note is returned. With @p1 false only
            // rows with isPrivate = false pass, so a NULL isPrivate is left out as well.
            return Query("SELECT n.*, u.loginName, u.firstName, u.lastName FROM tbCaseNote n LEFT JOIN tbUser u ON u.tbUser_ID = n.tbUser_ID"
                         + " WHERE n.tbSupportCase_ID = @p0 AND (@p1 OR n.isPrivate = false) ORDER BY n.dateCreated", _case, _showPrivate);
        }
    }
}
