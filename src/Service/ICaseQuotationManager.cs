/*
 * Declares operations for a case's quotation and its line items, from getting the quotation for a
 * case through item save and delete to rendering a PDF from a template into an attachment.
 */
using System;
using CalsaVel.Support;
using CalsaVel.Domain;
using System.Collections;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICaseQuotationManager.
    /// </summary>
    public interface ICaseQuotationManager
    {
        void SaveCaseQuotation(CalsaVel.Domain.CaseQuotation _caseQuotation);
        CalsaVel.Domain.CaseQuotation GetCaseQuotationForCaseOrCreateIt(CalsaVel.Domain.Case _case);

        void SaveCaseQuotationItem(CalsaVel.Domain.CaseQuotationItem _item);
        void DeleteCaseQuotation(CalsaVel.Domain.CaseQuotationItem _item);

        /// <summary>
        /// Items come back as a non-generic IList, the same list type that CreateQuotationPDF takes
        /// for its items.
        /// </summary>
        IList GetCaseQuotationItems(CalsaVel.Domain.CaseQuotation _caseQuotation);
        CalsaVel.Domain.CaseQuotationItem GetCaseQuotationItemById(Int64 _caseQuotationItemId);

        /// <summary>
        /// Creates the Quotation PDF
        /// </summary>
        void CreateQuotationPDF(System.String _template, IAttachment _attachment, CaseQuotation _caseQuotation, IList _caseQuotationItems);
    }
}
