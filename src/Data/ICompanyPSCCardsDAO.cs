/*
 * Declares access to company PSC card records: load by id or external company number, save,
 * delete, a list for one external company number, and all records as a sorted DataTable.
 */
using System;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CompanyPSCCards.
    /// </summary>
    public interface ICompanyPSCCardsDAO
    {
        Domain.CompanyPSCCards LoadById(Int64 _id);

        Domain.CompanyPSCCards LoadByExternalCompanyNumber(String _externalCompanyNumber);

        void Save(Domain.CompanyPSCCards _companyPSCCards);

        void Delete(Domain.CompanyPSCCards _companyPSCCards);

        /// <summary>
        /// Shares its key with LoadByExternalCompanyNumber, but returns every matching record
        /// instead of one.
        /// </summary>
        System.Collections.IList LoadCompanyPSCCardsListByExternalCompanyNumber(String _externalCompanyNumber);
         
        System.Data.DataTable LoadAllCompanyPSCCards(String _sortColumn, String _sortOrder);
    }
}
