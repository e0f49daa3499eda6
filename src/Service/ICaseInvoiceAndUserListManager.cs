/*
 * One query returns a case's invoices with user data as a DataTable.
 */
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ICaseInvoiceAndUserListManager
    {
        System.Data.DataTable GetCaseInvoiceAndUserList(CalsaVel.Domain.Case _case);
    }
}
