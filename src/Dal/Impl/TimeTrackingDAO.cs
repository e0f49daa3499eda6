/*
 * Reads, totals, saves and deletes the time booked on support cases in tbTimeTracking. Entries are
 * read either per case or as a raw export across the categories of one mandator.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class TimeTrackingDAO : AbstractDAO, ITimeTrackingDAO
    {
        public TimeTracking LoadTimeTracking(long _id)
        {
            return LoadById<TimeTracking>(_id);
        }

        /// <summary>
        /// The time booked on the cases of the categories and mandator in the period (by the entry's
        /// date); private cases only when asked for.
        /// </summary>
        public DataTable GetRawDataExportTimeTracking(IList _currentAndSubCategoryIdList, bool _showPrivate, DateTime _startDate, DateTime _endDate, long _tbMandatorID, string _sortColumn, string _sortDirection, Hashtable _treeBranches, bool _prepareForUI)
        {
            // Period is applied to tt.dateCreated, the booking time. The mandator test is on the
            // category, not on the case.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryIdList, null, _showPrivate).Period("tt.dateCreated", _startDate, _endDate);
            filter.Add("sc.tbMandator_ID = " + filter.P(_tbMandatorID));
            // Inner joins drop entries whose case or category row is missing. The LEFT JOIN keeps
            // entries without a creator, with NULL names.
            string sql = "SELECT c.tbSupportCase_ID, c.boSupportCaseId, c.problemTitle, c.tbSupportCategory_ID, sc.boSupportCategoryId, tt.tbTimeTracking_ID, tt.dateCreated, tt.duration, u.loginName, u.firstName, u.lastName"
                         + " FROM tbTimeTracking tt JOIN tbSupportCase c ON c.tbSupportCase_ID = tt.tbSupportCase_ID JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                         + " LEFT JOIN tbUser u ON u.tbUser_ID = tt.tbCreatedByUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        public DataTable LoadTimeTrackingForCase(Case _supportCase)
        {
            // Rows come oldest first, with ties broken by id so the order is stable.
            return Query("SELECT tt.*, u.loginName, u.firstName, u.lastName FROM tbTimeTracking tt LEFT JOIN tbUser u ON u.tbUser_ID = tt.tbCreatedByUser_ID"
                         + " WHERE tt.tbSupportCase_ID = @p0 ORDER BY tt.dateCreated, tt.tbTimeTracking_ID", _supportCase);
        }

        public int CalculateNewTimeTrackingTotal(Case _supportCase)
        {
            // COALESCE yields 0 for a case with no entries. A sum beyond the Int32 range makes
            // Convert.ToInt32 throw an OverflowException.
            return Convert.ToInt32(Scalar("SELECT COALESCE(SUM(duration), 0) FROM tbTimeTracking WHERE tbSupportCase_ID = @p0", _supportCase));
        }

        public void Save(TimeTracking _timeTracking)
        {
            SaveObject(_timeTracking);
        }

        public void Delete(TimeTracking _timeTracking)
        {
            DeleteObject(_timeTracking);
        }
    }
}
