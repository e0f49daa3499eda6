/*
 * Lists the invoices of one case with the login and name of the user on each, oldest first. The
 * LEFT JOIN keeps invoices that have no user.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseInvoiceAndUserListDAO : AbstractDAO, ICaseInvoiceAndUserListDAO
    {
        public DataTable LoadCaseInvoiceAndUserList(Case _case)
        {
            return Query("SELECT i.*, u.loginName, u.firstName, u.lastName FROM tbCaseInvoice i LEFT JOIN tbUser u ON u.tbUser_ID = i.tbUser_ID"
                         + " WHERE i.tbSupportCase_ID = @p0 ORDER BY i.dateCreated", _case);
        }
    }
}
