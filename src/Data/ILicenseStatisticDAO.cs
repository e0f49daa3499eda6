/*
 * Declares persistence for license statistics. The search, Excel export and clean-up queries all
 * take the same LicenseStatisticSearchParams object.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for LicenseStatistic Object Query
	/// </summary>
	public interface ILicenseStatisticDAO {
		void Save(LicenseStatistic _licenseStatistic);

		void Delete(LicenseStatistic _licenseStatistic);

		DataTable SearchLicenseStatistic(LicenseStatisticSearchParams _parameters);

		DataTable GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams _parameters);

		/// <summary>
		/// Unlike the two DataTable queries, the clean-up query returns an untyped IList.
		/// </summary>
		IList GetLicenseStatisticDataToCleanUp(LicenseStatisticSearchParams _parameters);
	}
}
