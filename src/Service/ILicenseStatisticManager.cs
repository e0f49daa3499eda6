/*
 * Declares license statistic storage: saving records, searching and preparing Excel export data
 * from the same LicenseStatisticSearchParams, and cleaning up data for a server given by string.
 */
using System.Data;
using CalsaVel.Domain;
namespace CalsaVel.Service
{
    public interface ILicenseStatisticManager
    {
        void Save(LicenseStatistic _licenseStatistic);

        DataTable SearchLicenseStatistic(LicenseStatisticSearchParams _parameters);

        DataTable GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams _parameters);

        void CleanUpLicenseStatisticData(string _server);

    }
}
