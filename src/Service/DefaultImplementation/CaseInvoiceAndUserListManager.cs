/*
 * Returns a case's invoice entries, joined with user data, as a DataTable by forwarding the case
 * to the injected DAO, which must be set first.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseInvoiceAndUserListManager : ICaseInvoiceAndUserListManager
    {
        private ICaseInvoiceAndUserListDAO caseInvoiceAndUserListDAO;

        public ICaseInvoiceAndUserListDAO CaseInvoiceAndUserListDAO
        {
            set { this.caseInvoiceAndUserListDAO = value; }
        }

        public DataTable GetCaseInvoiceAndUserList(Case _case)
        {
            return this.caseInvoiceAndUserListDAO.LoadCaseInvoiceAndUserList(_case);
        }
    }
}
