/*
 * Saves case quotations and looks one up by the id of its support case, both through AbstractDAO
 * helpers.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseQuotationDAO : AbstractDAO, ICaseQuotationDAO
    {
        public void SaveCaseQuotation(CaseQuotation _caseQuotation)
        {
            SaveObject(_caseQuotation);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the case has no quotation.
        /// </summary>
        public CaseQuotation LoadCaseQuotationByCaseId(long _id)
        {
            // The case id is matched against tbSupportCase_ID and bound as @p0.
            return LoadSingle<CaseQuotation>("SELECT * FROM tbCaseQuotation WHERE tbSupportCase_ID = @p0", _id);
        }
    }
}
