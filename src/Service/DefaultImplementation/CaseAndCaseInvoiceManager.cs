/*
 * Saves a case and its invoice together inside one transaction: SaveCaseAndCaseInvoice hands the
 * case to the case workflow manager first and then the invoice to the invoice manager. Both
 * managers arrive through write-only properties and must be set before the call.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of interface <see cref=" ICaseAndCaseInvoiceManager"/>
    /// </summary>
    public class CaseAndCaseInvoiceManager : ICaseAndCaseInvoiceManager
    {
        private ICaseWorkflowManager caseWorkflowManager;
        public ICaseWorkflowManager CaseWorkflowManager
        {
            set { caseWorkflowManager = value; }
        }

        private ICaseInvoiceManager caseInvoiceManager;
        public ICaseInvoiceManager CaseInvoiceManager
        {
            set { caseInvoiceManager = value; }
        }

        /// <summary>
        /// Both saves run in one transaction, so an exception from the invoice save can also undo
        /// the case save done just before it.
        /// </summary>
        [Transaction]
        public void SaveCaseAndCaseInvoice(Case _case, CaseInvoice _caseInvoice)
        {
            caseWorkflowManager.SaveCase(_case);
            caseInvoiceManager.SaveCaseInvoice(_caseInvoice);
        }
    }
}
