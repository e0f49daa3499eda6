/*
 * Loads, saves and deletes single case invoices by passing them straight to the shared base-class
 * operations.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseInvoiceDAO : AbstractDAO, ICaseInvoiceDAO
    {
        public CaseInvoice LoadById(long _caseInvoiceID)
        {
            return LoadById<CaseInvoice>(_caseInvoiceID);
        }

        public void Save(CaseInvoice _caseInvoice)
        {
            SaveObject(_caseInvoice);
        }

        public void Delete(CaseInvoice _caseInvoice)
        {
            DeleteObject(_caseInvoice);
        }
    }
}
