/*
 * Manages case quotations by handing storage to injected DAOs and building PDFs from HTML
 * templates. CreateQuotationPDF picks a locale-specific template file, falling back to the
 * mandator's default locale. It fills a private QuotationPDFContent with display flags, a currency
 * symbol and a summed total, then hands both to PDFGenerator. SaveCaseQuotation stores the contact
 * before the quotation and adds a history entry only for new quotations.
 * GetCaseQuotationForCaseOrCreateIt returns an unsaved new quotation when the DAO finds no row.
 * All collaborators are set through write-only properties and must be assigned before use.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Responsible for the manipulation and management of case qutoations
    /// </summary>
    public class CaseQuotationManager : ICaseQuotationManager
    {
        #region attributes

        //managers
        private ICaseHistoryEntryManager caseHistoryEntryManager;

        //daos
        private ICaseQuotationDAO caseQuotationDAO;

        /// <summary>
        /// Saves the contact, which SaveCaseQuotation stores before the quotation itself.
        /// </summary>
        private ICaseQuotationContactDAO caseQuotationContactDAO;

        /// <summary>
        /// Used for item load, save and delete.
        /// </summary>
        private ICaseQuotationItemDAO caseQuotationItemDAO;

        /// <summary>
        /// Renders the chosen template together with the content object into the attachment.
        /// </summary>
        private PDFGenerator pdfGenerator;

        #endregion attributes

        #region properties

        /// <summary>
        /// sets the case history manager for dependency injection
        /// </summary>
        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { caseHistoryEntryManager = value; }
        }

        /// <summary>
        /// sets the case quotation dao for dependency injection
        /// </summary>
        public ICaseQuotationDAO CaseQuotationDAO
        {
            set { caseQuotationDAO = value; }
        }

        public ICaseQuotationContactDAO CaseQuotationContactDAO
        {
            set { caseQuotationContactDAO = value; }
        }

        public ICaseQuotationItemDAO CaseQuotationItemDAO
        {
            set { caseQuotationItemDAO = value; }
        }

        public PDFGenerator PDFGenerator
        {
            set { pdfGenerator = value; }
        }
        #endregion properties

        #region public methods
        /// <summary>
        /// create a pdf case quotation
        /// </summary>
        /// <param name="_templatePath">Path where the HTML templates are located</param>
        /// <param name="_attachment">attachment receiving the PDF</param>
        /// <param name="_caseQuotation">CaseQuotation object</param>
        /// <param name="_caseQuotationItems">List of all items of the CaseQuotation</param>
        public void CreateQuotationPDF(string _templatePath, IAttachment _attachment, CaseQuotation _caseQuotation, IList _caseQuotationItems)
        {
            // The customer's locale id chooses the template. A null anywhere along
            // supportCase.customer.locale throws NullReferenceException before any file is
            // checked.
            string localeId = _caseQuotation.supportCase.customer.locale.boLocaleId;
            //check if locale specific file is available
            string templateName = _templatePath + "\\" + "Quotation-";
            string templateSuffix = ".html";
            // For example, _templatePath "C:\tpl" with locale "de" gives
            // "C:\tpl\Quotation-de.html".
            FileInfo templateFile = new FileInfo(templateName + localeId + templateSuffix);
            // The fallback uses the mandator's default locale with the same name pattern; when
            // both locales are equal, the same file is simply checked twice.
            if (!templateFile.Exists)
            {
                //then use the quotation template with the default locale
                templateFile = new FileInfo(templateName + _caseQuotation.supportCase.supportCategory.mandator.defaultLocale.boLocaleId + templateSuffix);
            }
            if (!templateFile.Exists)
            {
                // The message names the last file tried and both locale ids.
                throw new Exception("Quotation PDF Template '" + templateFile + "' for locale '" + localeId + "' and default locale '" + _caseQuotation.supportCase.supportCategory.mandator.defaultLocale.boLocaleId + "' not found!");
            }
            QuotationPDFContent pdfContent = new QuotationPDFContent();
            pdfContent.imagePath = _templatePath;
            pdfContent.showOrder = _caseQuotation.generateOrder;
            pdfContent.showCreditCard = _caseQuotation.creditCardOrder;
            // Exact, case-sensitive comparison: only "Warranty" and "Damaged Shipment" count as
            // warranty cases, and a null orderType throws here.
            bool warrantyCase = (_caseQuotation.orderType.Equals("Warranty") || _caseQuotation.orderType.Equals("Damaged Shipment"));
            // Billing and warranty sections are exclusive: a warranty case hides billing and shows
            // warranty, and any other order type does the reverse.
            pdfContent.showBilling = !warrantyCase;
            pdfContent.showWarranty = warrantyCase;
            // The symbol comes from the current thread's UI culture, not from the quotation or
            // customer, so the same quotation can render different symbols under different
            // cultures.
            pdfContent.currency = Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol;
            pdfContent.caseQuotation = _caseQuotation;
            pdfContent.caseQuotationItems = _caseQuotationItems;
            // The total is the sum of extendedPrice over all items; for example, 10.00 and 5.50
            // give 15.50, and an empty list leaves it at 0. Each entry must be a
            // CaseQuotationItem, or the cast throws InvalidCastException.
            for (int i = 0; i < pdfContent.caseQuotationItems.Count; i++)
            {
                CaseQuotationItem item = (CaseQuotationItem)pdfContent.caseQuotationItems[i];
                pdfContent.total += item.extendedPrice;
            }

            // Passes the template's full path; the generator receives the attachment that is to
            // hold the PDF.
            pdfGenerator.createPDFWithTemplate(templateFile.FullName, pdfContent, _attachment);
        }

        /// <summary>
        /// save a case quotation to a case
        /// </summary>
        /// <param name="_caseQuotation">quotation</param>
        [Transaction]
        public void SaveCaseQuotation(CaseQuotation _caseQuotation)
        {
            // Read before any save so the flag reflects the state on entry.
            bool isNew = !_caseQuotation.isPersistent();

            // The contact is saved ahead of the quotation. The method is marked with Spring's
            // [Transaction], so both saves and the history entry run as one unit.
            caseQuotationContactDAO.SaveCaseQuotation(_caseQuotation.caseQuotationContact);  

            caseQuotationDAO.SaveCaseQuotation(_caseQuotation);

            // Only quotations that were not persistent on entry get a history entry; updates add
            // none.
            if (isNew)
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseQuotationCreated(_caseQuotation);
            }
        }

        /// <summary>
        /// Gets a CaseQuotation object related to the supplied case.
        /// Creates a new CaseQuotation object if no CaseQuotation is available.
        /// </summary>
        /// <param name="_case">case object</param>
        /// <returns>CaseQuotation object</returns>
        public CaseQuotation GetCaseQuotationForCaseOrCreateIt(Case _case)
        {
            CaseQuotation result;
            try
            {
                // The DAO signals "no row" by throwing Spring's EmptyResultDataAccessException,
                // which is caught below; any other exception propagates.
                result = caseQuotationDAO.LoadCaseQuotationByCaseId(_case.Id);
            }
            catch (EmptyResultDataAccessException)
            {
                //then there is no CaseQuotation object for this case,
                //so we create one.
                result = new CaseQuotation();
                // The new quotation is linked to the case and gets an empty contact and a UTC
                // creation time, but it is not saved. The caller must save it, for example via
                // SaveCaseQuotation, which stores the contact first.
                result.supportCase = _case;
                result.caseQuotationContact = new CaseQuotationContact();
                result.createdDate = DateTime.UtcNow;
            }
            return result;
        }

        /// <summary>
        /// save a quotationitem to the quotation
        /// </summary>
        /// <param name="_item">item to be added/updated</param>
        public void SaveCaseQuotationItem(CaseQuotationItem _item)
        {
            caseQuotationItemDAO.SaveCaseQuotationItem(_item);
        }

        /// <summary>
        /// deletes a quotationitem in the quotation
        /// </summary>
        /// <param name="_item">item to be deleted</param>
        public void DeleteCaseQuotation(CaseQuotationItem _item)
        {
            // Deletes only the given item, not the quotation it belongs to.
            caseQuotationItemDAO.DeleteCaseQuotationItem(_item);
        }

        /// <summary>
        /// Gets a list of all quotationitems of a quotation
        /// </summary>
        /// <param name="_caseQuotation">quotation object</param>
        /// <returns>list</returns>
        public IList GetCaseQuotationItems(CaseQuotation _caseQuotation)
        {
            return caseQuotationItemDAO.LoadCaseQuotationItems(_caseQuotation);            
        }

        /// <summary>
        /// Gets a specific quotationitem of a quotation
        /// </summary>
        /// <param name="_tbCaseQuotationItemID">auotincrement id of the quotationitem</param>
        /// <returns></returns>
        public CaseQuotationItem GetCaseQuotationItemById(long _tbCaseQuotationItemID)
        {
            return caseQuotationItemDAO.LoadCaseQuotationItemById(_tbCaseQuotationItemID);
        }

        #endregion public methods

        /// <summary>
        /// Data object handed to the PDF generator. Its boolean flags are write-only and are read
        /// back only through string properties, each of which is either empty or "display: none".
        /// </summary>
        private class QuotationPDFContent
        {
            #region attributes

            private string _imagePath = string.Empty;
            private string _currency = string.Empty;
            private CaseQuotation _caseQuotation;
            private decimal _total;
            private bool _showWarranty;
            private IList _caseQuotationItems = new ArrayList();
            /// <summary>
            /// Credit card, order and billing default to shown, while warranty defaults to hidden
            /// because its bool starts false.
            /// </summary>
            private bool _showCreditCard = true;
            private bool _showOrder = true;
            private bool _showBilling = true;

            #endregion

            #region properties

            public string imagePath
            {
                get { return _imagePath; }
                set { _imagePath = value; }
            }

            public bool showCreditCard
            {
                set { _showCreditCard = value; }
            }

            /// <summary>
            /// Together with poNumberStyle this forms a complementary pair: with showCreditCard
            /// true, this returns "" and poNumberStyle returns "display: none", so exactly one of
            /// the two is hidden.
            /// </summary>
            public string showCreditCardStyle
            {
                get
                {
                    string result = string.Empty;
                    if (!_showCreditCard)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public string poNumberStyle
            {
                get
                {
                    string result = string.Empty;
                    if (_showCreditCard)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public bool showOrder
            {
                set { _showOrder = value; }
            }

            public string showOrderStyle
            {
                get
                {
                    string result = string.Empty;
                    if (!_showOrder)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public bool showBilling
            {
                set { _showBilling = value; }
            }

            public string showBillingStyle
            {
                get
                {
                    string result = string.Empty;
                    if (!_showBilling)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public bool showWarranty
            {
                set { _showWarranty = value; }
            }

            /// <summary>
            /// Paired with showNoWarrantyStyle, which gives the opposite result, so exactly one of
            /// the two sections is hidden.
            /// </summary>
            public string showWarrantyStyle
            {
                get
                {
                    string result = string.Empty;
                    if (!_showWarranty)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public string showNoWarrantyStyle
            {
                get
                {
                    string result = string.Empty;
                    if (_showWarranty)
                    {
                        result = "display: none";
                    }
                    return result;
                }
            }

            public string currency
            {
                get { return _currency; }
                set { _currency = value; }
            }

            public CaseQuotation caseQuotation
            {
                get { return _caseQuotation; }
                set { _caseQuotation = value; }
            }

            /// <summary>
            /// Starts at 0 and is accumulated item by item by CreateQuotationPDF.
            /// </summary>
            public decimal total
            {
                get { return _total; }
                set { _total = value; }
            }

            public IList caseQuotationItems
            {
                get { return _caseQuotationItems; }
                set { _caseQuotationItems = value; }
            }
            #endregion
        }
	}
}
