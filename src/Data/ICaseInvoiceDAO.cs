/*
 * Loads a case invoice by numeric id, saves one, or deletes one.
 */
namespace CalsaVel.Data
{
    public interface ICaseInvoiceDAO
    {
        Domain.CaseInvoice LoadById(long _caseInvoiceID);

        void Save(Domain.CaseInvoice _caseInvoice);

        void Delete(Domain.CaseInvoice _caseInvoice);
    }
}
