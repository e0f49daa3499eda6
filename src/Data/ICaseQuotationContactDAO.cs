namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseQuotationContact.
    /// </summary>
    public interface ICaseQuotationContactDAO
    {
        /// <summary>
        /// Saves a quotation contact, despite the method name.
        /// </summary>
        void SaveCaseQuotation(Domain.CaseQuotationContact _caseQuotationContact);

    }
}
