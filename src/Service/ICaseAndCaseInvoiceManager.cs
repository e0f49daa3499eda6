using CalsaVel.Support;
using CalsaVel.Domain;


namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseAndCaseInvoiceManager.
	/// </summary>
    public interface ICaseAndCaseInvoiceManager
    {
        /// <summary>
        /// Saves the case and case invoice.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_caseInvoice">The _case invoice.</param>
        void SaveCaseAndCaseInvoice(CalsaVel.Domain.Case _case, CalsaVel.Domain.CaseInvoice _caseInvoice);
    }
}
