/*
 * Wraps the case invoice DAO: saving stamps a creation time on new invoices, while loading and
 * deleting pass straight through to the DAO. The DAO must be set through the write-only property
 * first.
 */
using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of interface <see cref="ICaseInvoiceManager"/>
    /// </summary>
    public class CaseInvoiceManager : ICaseInvoiceManager
    {
        #region Spring Variables
        private ICaseInvoiceDAO caseInvoiceDAO;
        public ICaseInvoiceDAO CaseInvoiceDAO
        {
            set { caseInvoiceDAO = value; }
        }
        #endregion

        public void SaveCaseInvoice(CaseInvoice _caseInvoice)
        {
            // Only an invoice that is not yet persistent gets dateCreated, so saving an existing
            // one again keeps its original UTC creation time.
            if (!_caseInvoice.isPersistent())
            {
                _caseInvoice.dateCreated = DateTime.UtcNow;
            }
            caseInvoiceDAO.Save(_caseInvoice);
        }

        public CaseInvoice LoadCaseInvoiceById(Int64 _caseInvoiceID)
        {
            CaseInvoice _Caseinvoice = caseInvoiceDAO.LoadById(_caseInvoiceID);
            return _Caseinvoice;
        }

        public void DeleteCaseInvoice(CaseInvoice _caseInvoice)
        {
            caseInvoiceDAO.Delete(_caseInvoice);
        }


    }
}
