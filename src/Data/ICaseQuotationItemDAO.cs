/*
 * Declares saving, deleting and loading by id for quotation items, plus an untyped list of all
 * items of one CaseQuotation.
 */
namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseQuotationItem.
    /// </summary>
    public interface ICaseQuotationItemDAO
    {
        void SaveCaseQuotationItem(Domain.CaseQuotationItem _item);
        void DeleteCaseQuotationItem(Domain.CaseQuotationItem _item);
        System.Collections.IList LoadCaseQuotationItems(Domain.CaseQuotation _caseQuotation);
        Domain.CaseQuotationItem LoadCaseQuotationItemById(long _tbCaseQuotationItemID);
    }
}
