using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseInvoiceManager.
	/// </summary>
    public interface ICaseInvoiceManager
    {
        /// <summary>
        /// Loads the case invoice by id.
        /// </summary>
        /// <param name="_caseInvoiceID">The _case invoice ID.</param>
        /// <returns></returns>
        CalsaVel.Domain.CaseInvoice LoadCaseInvoiceById(long _caseInvoiceID);

        /// <summary>
        /// Saves the case invoice.
        /// </summary>
        /// <param name="_caseInvoice">The _case invoice.</param>
        void SaveCaseInvoice(CalsaVel.Domain.CaseInvoice _caseInvoice);

        /// <summary>
        /// Deletes the case invoice.
        /// </summary>
        /// <param name="_caseInvoice">The _case invoice.</param>
        void DeleteCaseInvoice(CalsaVel.Domain.CaseInvoice _caseInvoice);

    }
}
