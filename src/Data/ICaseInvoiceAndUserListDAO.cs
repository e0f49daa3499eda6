/*
 * Returns one case's invoice rows as a DataTable.
 */
using System.Data;

namespace CalsaVel.Data
{
    public interface ICaseInvoiceAndUserListDAO
    {
        DataTable LoadCaseInvoiceAndUserList(Domain.Case _case);
    }
}
