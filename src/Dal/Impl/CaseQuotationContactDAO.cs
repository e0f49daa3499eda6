/*
 * Stores case quotation contacts by passing them to AbstractDAO's SaveObject; it defines no
 * queries.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseQuotationContactDAO : AbstractDAO, ICaseQuotationContactDAO
    {
        public void SaveCaseQuotation(CaseQuotationContact _caseQuotationContact)
        {
            SaveObject(_caseQuotationContact);
        }
    }
}
