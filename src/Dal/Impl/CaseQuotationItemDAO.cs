/*
 * Saves, deletes and loads the items of a case quotation by passing each call to the generic
 * helpers of the base DAO. The items of one quotation come from a parameterized query that filters
 * on the quotation's key and sorts by item id.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseQuotationItemDAO : AbstractDAO, ICaseQuotationItemDAO
    {
        public void SaveCaseQuotationItem(CaseQuotationItem _item)
        {
            SaveObject(_item);
        }

        public void DeleteCaseQuotationItem(CaseQuotationItem _item)
        {
            DeleteObject(_item);
        }

        public IList LoadCaseQuotationItems(CaseQuotation _caseQuotation)
        {
            return LoadCollection<CaseQuotationItem>("SELECT * FROM tbCaseQuotationItem WHERE tbCaseQuotation_ID = @p0 ORDER BY tbCaseQuotationItem_ID", _caseQuotation);
        }

        public CaseQuotationItem LoadCaseQuotationItemById(long _tbCaseQuotationItemID)
        {
            return LoadById<CaseQuotationItem>(_tbCaseQuotationItemID);
        }
    }
}
