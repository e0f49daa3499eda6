/*
 * Stores, searches and compacts license usage statistics through an injected DAO, which has to be
 * set before any method is called. CleanUpLicenseStatisticData repeatedly fetches a batch of
 * detailed entries for one server. It folds each batch into one summary entry holding the peak
 * session counts, saves that summary and deletes the batch. It stops when the DAO returns an empty
 * batch.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Summary description for LicenseStatisticManager.
    /// </summary>
    public class LicenseStatisticManager : ILicenseStatisticManager
    {
        private ILicenseStatisticDAO licenseStatisticDAO;
        
        public ILicenseStatisticDAO LicenseStatisticDAO
        {
            set { this.licenseStatisticDAO = value; }
        }

        /// <summary cref="ILicenseStatisticManager.Save(LicenseStatistic)">
        /// <see cref="ILicenseStatisticManager.Save(LicenseStatistic)"/>
        /// </summary>
        public void Save(LicenseStatistic _licenseStatistic)
        {
            this.licenseStatisticDAO.Save(_licenseStatistic);
        }

        /// <summary>
        /// Deletes a license statistic entry.
        /// </summary>
        /// <param name="_licenseStatistic">The entry to delete</param>
        private void Delete(LicenseStatistic _licenseStatistic)
        {
            this.licenseStatisticDAO.Delete(_licenseStatistic);
        }

        /// <summary cref="ILicenseStatisticManager.SearchLicenseStatistic(LicenseStatisticSearchParams)">
        /// <see cref="ILicenseStatisticManager.SearchLicenseStatistic(LicenseStatisticSearchParams)"/>
        /// </summary>
        public DataTable SearchLicenseStatistic(LicenseStatisticSearchParams _parameters)
        {
            return this.licenseStatisticDAO.SearchLicenseStatistic(_parameters);
        }

        /// <summary cref="ILicenseStatisticManager.GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams)">
        /// <see cref="ILicenseStatisticManager.GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams)"/>
        /// </summary>
        public DataTable GetLicenseStatisticDataForExcelExport(LicenseStatisticSearchParams _parameters)
        {
            return this.licenseStatisticDAO.GetLicenseStatisticDataForExcelExport(_parameters);
        }

        /// <summary cref="ILicenseStatisticManager.CleanUpLicenseStatisticData(String)">
        /// <see cref="ILicenseStatisticManager.CleanUpLicenseStatisticData(String)"/>
        /// </summary>
        public void CleanUpLicenseStatisticData(string _server)
        {
            LicenseStatisticSearchParams tmp_params = new LicenseStatisticSearchParams();
            // The search range runs from the earliest possible DateTime to midnight of the current
            // UTC day, and asks for non-summary entries of the given server only.
            tmp_params.StartDate = DateTime.MinValue;
            tmp_params.EndDate = DateTime.UtcNow.Date;
            tmp_params.IsSummary = false;
            tmp_params.Server = _server;

            IList tmp_dataToCleanUp;

            // Each pass works on whatever the DAO returns at that moment. Because the batch is
            // deleted at the end of the pass, the next query sees only what remains, and the loop
            // ends once the query returns zero entries.
            while ((tmp_dataToCleanUp = this.licenseStatisticDAO.GetLicenseStatisticDataToCleanUp(tmp_params)).Count != 0)
            {
                // union and save summary
                LicenseStatistic tmp_licenseStatisticSummary = GetLicenseStatisticSummary(tmp_dataToCleanUp, _server);
                this.Save(tmp_licenseStatisticSummary);

                // delete summarized data
                DeleteSummarizedData(tmp_dataToCleanUp);
            }
        }

        /// <summary>
        /// Gets license statistic summary.
        /// </summary>
        /// <param name="_licenseStatistics">List of objects to summarize</param>
        /// <param name="_server">The server name</param>
        /// <returns>LicenseStatistic instance representing the summarized data</returns>
        private LicenseStatistic GetLicenseStatisticSummary(IList _licenseStatistics, string _server)
        {
            LicenseStatistic tmp_licenseStatistic = new LicenseStatistic();
            tmp_licenseStatistic.IsSummary = true;
            tmp_licenseStatistic.Server = _server;

            foreach (LicenseStatistic tmp_ls in _licenseStatistics)
            {
                // DateChecked is overwritten for every entry, so the summary carries the last
                // entry's day at 23:59. For example, an entry checked at 14:30 gives 23:59 of that
                // same day.
                tmp_licenseStatistic.DateChecked = tmp_ls.DateChecked.Date.AddDays(1).AddMinutes(-1);

                // Each counter keeps the highest value seen, together with the login names of the
                // entry that reached it. With user sessions 3, 7 and 7, the summary holds 7 and
                // the names of the first entry with 7, because the strict comparison ignores ties.
                if (tmp_licenseStatistic.UserSessions < tmp_ls.UserSessions)
                {
                    tmp_licenseStatistic.UserSessions = tmp_ls.UserSessions;
                    tmp_licenseStatistic.UserLoginNames = tmp_ls.UserLoginNames;
                }
                if (tmp_licenseStatistic.CustomerSessions < tmp_ls.CustomerSessions)
                {
                    tmp_licenseStatistic.CustomerSessions = tmp_ls.CustomerSessions;
                    tmp_licenseStatistic.CustomerLoginNames = tmp_ls.CustomerLoginNames;
                }
                if (tmp_licenseStatistic.TechnicianSessions < tmp_ls.TechnicianSessions)
                {
                    tmp_licenseStatistic.TechnicianSessions = tmp_ls.TechnicianSessions;
                    tmp_licenseStatistic.TechnicianLoginNames = tmp_ls.TechnicianLoginNames;
                }
            }

            return tmp_licenseStatistic;
        }

        /// <summary>
        /// Deletes summarized data.
        /// </summary>
        /// <param name="_licenseStatistics">List of objects to delete</param>
        private void DeleteSummarizedData(IList _licenseStatistics)
        {
            // Only the entries that went into the saved summary are deleted, with one DAO call
            // each.
            foreach (LicenseStatistic tmp_ls in _licenseStatistics)
            {
                this.Delete(tmp_ls);
            }
        }
    }
}
