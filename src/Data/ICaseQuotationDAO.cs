/*
 * Saves a case quotation and loads one by a numeric case id.
 */
namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseQuotation.
    /// </summary>
    public interface ICaseQuotationDAO
    {
        void SaveCaseQuotation(Domain.CaseQuotation _caseQuotation);
        Domain.CaseQuotation LoadCaseQuotationByCaseId(long _id);
    }
}
