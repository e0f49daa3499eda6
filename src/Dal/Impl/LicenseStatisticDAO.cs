using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The search parameters select the rows of the summary flag, of the server (if given) and
    /// checked from the start date up to before the end date (each if not DateTime.MinValue).
    /// </summary>
    public class LicenseStatisticDAO : AbstractDAO, ILicenseStatisticDAO
    {
        public void Save(LicenseStatistic _licenseStatistic)
        {
            SaveObject(_licenseStatistic);
        }

        public void Delete(LicenseStatistic _licenseStatistic)
        {
            DeleteObject(_licenseStatistic);
        }

        /// <summary>
        /// The columns of tbLicenseStatistic, newest first.
        /// </summary>
        public DataTable SearchLicenseStatistic(LicenseStatisticSearchParams _parameters)
        {
            CaseQueryFilter filter = Filter(_parameters);
            return Query("SELECT * FROM tbLicenseStatistic" + filter.Where + " ORDER BY dateChecked DESC, tbLicenseStatistic_ID DESC", filter.Values);
        }

        public DataTable GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams _parameters)
        {
            return SearchLicenseStatistic(_parameters);
        }

        /// <summary>
        /// The rows of the earliest day that has rows, so that one call gives one day to summarize.
        /// </summary>
        public IList GetLicenseStatisticDataToCleanUp(LicenseStatisticSearchParams _parameters)
        {
            CaseQueryFilter filter = Filter(_parameters);
            string sql = "SELECT * FROM tbLicenseStatistic" + filter.Where;
            return LoadCollection<LicenseStatistic>(sql + " AND date_trunc('day', dateChecked) = (SELECT MIN(date_trunc('day', dateChecked)) FROM tbLicenseStatistic" + filter.Where + ") ORDER BY dateChecked, tbLicenseStatistic_ID",
                                                    filter.Values);
        }

        private static CaseQueryFilter Filter(LicenseStatisticSearchParams _parameters)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("isSummary = " + filter.P(_parameters.IsSummary));
            if (!string.IsNullOrEmpty(_parameters.Server)) filter.Add("server = " + filter.P(_parameters.Server));
            if (_parameters.StartDate != DateTime.MinValue) filter.Add("dateChecked >= " + filter.P(_parameters.StartDate));
            if (_parameters.EndDate != DateTime.MinValue) filter.Add("dateChecked < " + filter.P(_parameters.EndDate));
            return filter;
        }
    }
}
