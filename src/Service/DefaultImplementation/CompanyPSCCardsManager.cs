/*
 * Service layer for CompanyPSCCards records: lookup by id or external company number, save,
 * delete, and a sorted DataTable of all records. Each method passes its arguments straight to the
 * injected DAO, with no validation or transformation here. The DAO must be set through the
 * write-only property before any call.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description Of CompanyPSCCardsManager.
    /// </summary>
    public class CompanyPSCCardsManager : ICompanyPSCCardsManager
    {
        #region variables

        private ICompanyPSCCardsDAO companyPSCCardsDAO;

        #endregion


        #region properties

        public ICompanyPSCCardsDAO CompanyPSCCardsDAO
        {
            set { this.companyPSCCardsDAO = value; }
        }

        #endregion

        #region implementation

        public CompanyPSCCards GetCompanyPSCCardsById(long _Id)
        {
            return this.companyPSCCardsDAO.LoadById(_Id);
        }

        public CompanyPSCCards GetCompanyPSCCardsByExternalCompanyNumber(string _externalCompanyNumber)
        {
            // Returns a single record for the number, while
            // GetCompanyPSCCardsListByExternalCompanyNumber returns an IList for the same key.
            return this.companyPSCCardsDAO.LoadByExternalCompanyNumber(_externalCompanyNumber);
        }

        public void SaveCompanyPSCCards(CompanyPSCCards _companyPSCCards)
        {
            this.companyPSCCardsDAO.Save(_companyPSCCards);
        }

        public void DeleteCompanyPSCCards(CompanyPSCCards _companyPSCCards)
        {
            this.companyPSCCardsDAO.Delete(_companyPSCCards);
        }

        public IList GetCompanyPSCCardsListByExternalCompanyNumber(string _externalCompanyNumber)
        {
            return this.companyPSCCardsDAO.LoadCompanyPSCCardsListByExternalCompanyNumber(_externalCompanyNumber);
        }

        public DataTable SearchAllCompanyPSCCards(string _sortColumn, string _sortOrder)
        {
            // The sort column and order strings reach the DAO unchanged.
            return this.companyPSCCardsDAO.LoadAllCompanyPSCCards(_sortColumn, _sortOrder);
        }
        #endregion
    }
}
