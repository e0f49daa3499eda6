/*
 * Declares PSC card records per company: lookup by id or by external company number (single record
 * or list), saving, deleting and a sorted search over every record as a DataTable.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface ICompanyPSCCardsManager {
		CompanyPSCCards GetCompanyPSCCardsById(
			long _id
			);

		CompanyPSCCards GetCompanyPSCCardsByExternalCompanyNumber(
			string _externalCompanyNumber
			);

		void SaveCompanyPSCCards(
			CompanyPSCCards _companyPSCCards
			);

		void DeleteCompanyPSCCards(
			CompanyPSCCards _companyPSCCards
			);

		IList GetCompanyPSCCardsListByExternalCompanyNumber(
			string _externalCompanyNumber
			);

		DataTable SearchAllCompanyPSCCards(
			string _sortColumn,
			string _sortOrder
			);
	}
}
