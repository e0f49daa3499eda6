/*
 * Declares availability report access: the newest creation date, a DataTable of the years that
 * have reports, filtered report listings, loading one report by id, and saving.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for AvailabilityReport.
    /// </summary>
    public interface IAvailabilityReportDAO
    {
        DateTime loadCreateDateOfLastAvailabilityReport();

        DataTable loadCreationDateYears();

        DataTable loadAvailabilityReports(DateTime _dtDateFrom, DateTime _dtDateTo, String _boLocaleId, Domain.Mandator _mandator);

        /// <summary>
        /// This overload filters by year and a numeric locale id, where the one above takes a date
        /// range and a string locale id.
        /// </summary>
        DataTable loadAvailabilityReports(int _iYear, long _tbLocaleID, Domain.Mandator _mandator);

        Domain.AvailabilityReport loadAvailabilityReportBy(long _iReportID);

        void saveAvailabilityReport(Domain.AvailabilityReport _availabilityReport);
    }
}
