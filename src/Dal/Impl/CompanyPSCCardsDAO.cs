/*
 * Reads and writes CompanyPSCCards rows of tbCompanyPSCCards by passing each call to the inherited
 * AbstractDAO helpers, with the external company number as the main lookup key besides the row id.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CompanyPSCCardsDAO : AbstractDAO, ICompanyPSCCardsDAO
    {
        public CompanyPSCCards LoadById(long _id)
        {
            return LoadById<CompanyPSCCards>(_id);
        }

        public CompanyPSCCards LoadByExternalCompanyNumber(string _externalCompanyNumber)
        {
            return LoadSingle<CompanyPSCCards>("SELECT * FROM tbCompanyPSCCards WHERE externalCompanyNumber = @p0", _externalCompanyNumber);
        }

        public void Save(CompanyPSCCards _companyPSCCards)
        {
            SaveObject(_companyPSCCards);
        }

        public void Delete(CompanyPSCCards _companyPSCCards)
        {
            DeleteObject(_companyPSCCards);
        }

        public IList LoadCompanyPSCCardsListByExternalCompanyNumber(string _externalCompanyNumber)
        {
            // Several cards may share one external company number; ordering by the row id returns
            // them in a stable order.
            return LoadCollection<CompanyPSCCards>("SELECT * FROM tbCompanyPSCCards WHERE externalCompanyNumber = @p0 ORDER BY tbCompanyPSCCards_ID", _externalCompanyNumber);
        }

        public DataTable LoadAllCompanyPSCCards(string _sortColumn, string _sortOrder)
        {
            // UsersSortClause builds the ORDER BY text from the requested column and direction,
            // with externalCompanyNumber passed as the default column.
            return Query("SELECT * FROM tbCompanyPSCCards" + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "externalCompanyNumber"));
        }
    }
}
