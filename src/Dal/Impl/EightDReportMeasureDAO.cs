/*
 * Stores and reads the measures of 8D reports, which are grouped within a report by a
 * discriminator string. Entity lists come from LoadCollection. The DataTable lists share the
 * MeasureList query, which adds the user's names and the request for change's BO ID, and they get
 * their WHERE, parameters and ORDER BY from a CaseQueryFilter. Two further queries, for escalation
 * and for a status check, compare against status constants of EightDReportMeasure and
 * EightDReport.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EightDReportMeasureDAO : AbstractDAO, IEightDReportMeasureDAO
    {
        /// <summary>
        /// Both joins are LEFT, so measures without a user or a request for change still appear;
        /// filter.Where is appended straight after the joins.
        /// </summary>
        private const string MeasureList = "SELECT m.*, u.loginName, u.firstName, u.lastName, r.boRequestForChangeId FROM tb8DReportMeasure m"
                                           + " LEFT JOIN tbUser u ON u.tbUser_ID = m.tbUser_ID LEFT JOIN tbRequestForChange r ON r.tbRequestForChange_ID = m.tbRequestForChange_ID";

        public void Save(EightDReportMeasure _measure)
        {
            SaveObject(_measure);
        }

        public EightDReportMeasure LoadById(long _id)
        {
            return LoadById<EightDReportMeasure>(_id);
        }

        public void DeleteMeasure(EightDReportMeasure _eightDReportMeasure)
        {
            DeleteObject(_eightDReportMeasure);
        }

        public IList LoadAllMeasuresByDiscriminatorAndEightDReport(string _discriminator, EightDReport _report)
        {
            // The report is @p0 and the discriminator @p1, the reverse of the order of the
            // method's arguments.
            return LoadCollection<EightDReportMeasure>("SELECT * FROM tb8DReportMeasure WHERE tb8DReport_ID = @p0 AND discriminator = @p1 ORDER BY dateStart, tb8DReportMeasure_ID", _report, _discriminator);
        }

        public DataTable LoadAllMeasuresByDiscriminatorAndEightDReportInDataTable(string _discriminator, EightDReport _report, string _sortColumn, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // Add returns the filter, so the report and discriminator conditions are chained onto
            // one filter.
            filter.Add("m.tb8DReport_ID = " + filter.P(_report.Id)).Add("m.discriminator = " + filter.P(_discriminator));
            return Query(filter.Sorted(MeasureList + filter.Where, _sortColumn, _sortDirection, "dateStart", 0), filter.Values);
        }

        public IList LoadAllMeasuresEightDReport(EightDReport _report)
        {
            // Ordering by discriminator first keeps each kind of measure together, then orders
            // each kind by start date.
            return LoadCollection<EightDReportMeasure>("SELECT * FROM tb8DReportMeasure WHERE tb8DReport_ID = @p0 ORDER BY discriminator, dateStart, tb8DReportMeasure_ID", _report);
        }

        public DataTable LoadAllMeasuresByEightDReportInDataTable(EightDReport _report, string _sortColumn, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("m.tb8DReport_ID = " + filter.P(_report.Id));
            return Query(filter.Sorted(MeasureList + filter.Where, _sortColumn, _sortDirection, "dateStart", 0), filter.Values);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when no measure has the request for change.
        /// </summary>
        public EightDReportMeasure GetMeasureFromRequestForChange(RequestForChange _requestForChange)
        {
            return LoadSingle<EightDReportMeasure>("SELECT * FROM tb8DReportMeasure WHERE tbRequestForChange_ID = @p0", _requestForChange);
        }

        /// <summary>
        /// The open and pending measures of reports not done whose next escalation date has passed
        /// and that have not reached the last escalation level (3).
        /// </summary>
        public IList LoadEightDReportMeasuresMeetingRequirementsForEscalation()
        {
            // Example: an open measure at level 2 whose nextEscalationDate was yesterday, in a
            // report that is not complete, is returned; at level 3, or in a complete report, it is
            // not. nextEscalationDate is compared with DateTime.UtcNow, so it must hold UTC times
            // for the comparison to hold.
            return LoadCollection<EightDReportMeasure>("SELECT m.* FROM tb8DReportMeasure m JOIN tb8DReport r ON r.tb8DReport_ID = m.tb8DReport_ID"
                                                       + " WHERE m.status = ANY(@p0) AND r.status <> @p1 AND m.escalationLevel < 3 AND m.nextEscalationDate <= @p2 ORDER BY m.nextEscalationDate, m.tb8DReportMeasure_ID",
                new[] { EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN, EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_PENDING }, EightDReport.EIGHTDREPORT_STATUS_COMPLETE, DateTime.UtcNow);
        }

        public bool CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(EightDReport _currentEightDReport)
        {
            // True once any measure of the report has the open or the complete status; a report
            // with no measures gives false.
            return Convert.ToBoolean(Scalar("SELECT EXISTS (SELECT 1 FROM tb8DReportMeasure WHERE tb8DReport_ID = @p0 AND status = ANY(@p1))", _currentEightDReport,
                new[] { EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN, EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_COMPLETE }));
        }
    }
}
