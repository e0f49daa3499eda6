/*
 * Reads technician appointments (tbTask rows) for lists, planning views and conflict checks, and
 * measures how busy technicians are. The list queries share the Appointments select, which joins
 * each task to its user, case, customer and service call. Searches collect their conditions in a
 * CaseQueryFilter, whose placeholders and Values go into Query together. Day and week occupation
 * reuse TechnicianDAO.Filter, add a mandator-role test, and compute two counts per technician with
 * subqueries built on the Minutes expression.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Technician appointments are the tbTask rows of discriminator "t" (stand-by tasks "s"),
    /// assigned to the technician through tbUser_ID. A technician belongs to the mandators of his
    /// roles.
    /// </summary>
    public class TechnicianAppointmentDAO : AbstractDAO, ITechnicianAppointmentDAO
    {
        /// <summary>
        /// All joins are LEFT, so a task without a user, case, customer or service call still comes
        /// back, with NULL in those columns. A task matched by more than one case or service call
        /// yields one row per combination. The customer is a tbUser row reached through the case's
        /// tbCustomer_ID.
        /// </summary>
        private const string Appointments = "SELECT t.*, u.loginName, u.firstName, u.lastName, c.tbSupportCase_ID, c.boSupportCaseId, c.problemTitle, s.tbServiceCall_ID,"
                                            + " cu.firstName AS customerFirstName, cu.lastName AS customerLastName, cu.street AS customerStreet, cu.zipCode AS customerZipCode, cu.city AS customerCity"
                                            + " FROM tbTask t LEFT JOIN tbUser u ON u.tbUser_ID = t.tbUser_ID LEFT JOIN tbSupportCase c ON c.tbTaskHeader_ID = t.tbTaskHeader_ID"
                                            + " LEFT JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID LEFT JOIN tbServiceCall s ON s.tbTask_ID = t.tbTask_ID";

        /// <summary>
        /// EXTRACT(EPOCH ...) gives the interval in seconds, and dividing by 60 turns it into
        /// minutes: 09:00 to 10:30 is 5400 s, or 90 minutes. COALESCE turns the NULL that SUM
        /// returns over no rows into 0.
        /// </summary>
        private const string Minutes = "COALESCE(SUM(EXTRACT(EPOCH FROM (t.dateEnd - t.dateStart)) / 60), 0)";

        public TechnicianAppointment LoadById(long _id)
        {
            return LoadById<TechnicianAppointment>(_id);
        }

        public void SaveOrUpdate(TechnicianAppointment _appointment)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The appointments (and stand-by tasks when asked for) of the mandator that match the
        /// search; the dates limit by overlap or, for DateSpanSearchType.Within, by containment.
        /// </summary>
        public DataTable GetTechnicianAppointments(TaskSearchParam _searchParam, long _mandatorId, int _selectTopCount)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.tbMandator_ID = " + filter.P(_mandatorId));
            filter.Add("t.discriminator = ANY(" + filter.P(_searchParam.SearchStandByTasks ? new[] { TaskType.TechnicianAppointment, TaskType.StandBy } : new[] { TaskType.TechnicianAppointment }) + ")");
            if (!string.IsNullOrEmpty(_searchParam.BoCaseId)) filter.Add("c.boSupportCaseId = " + filter.P(_searchParam.BoCaseId));
            if (!string.IsNullOrEmpty(_searchParam.BoTaskId)) filter.Add("t.boTaskId = " + filter.P(_searchParam.BoTaskId));
            if (_searchParam.Status != null) filter.Add("t.status = " + filter.P(_searchParam.Status.Value));
            // This is a prefix match: "80" finds "80331". LIKE is case-sensitive here, unlike the
            // ILIKE used for names.
            if (!string.IsNullOrEmpty(_searchParam.ZipCode)) filter.Add("cu.zipCode LIKE " + filter.P(_searchParam.ZipCode) + " || '%'");
            if (!string.IsNullOrEmpty(_searchParam.Technician))
            {
                // One placeholder serves both name conditions. ILIKE with a trailing '%' matches
                // either name from its start regardless of case, so "mei" finds "Meier".
                string name = filter.P(_searchParam.Technician);
                filter.Add("(u.lastName ILIKE " + name + " || '%' OR u.firstName ILIKE " + name + " || '%')");
            }
            if (_searchParam.TechnicianId != null) filter.Add("t.tbUser_ID = " + filter.P(_searchParam.TechnicianId.Value));
            if (_searchParam.AssignedUserId != null) filter.Add("t.tbUser_ID = " + filter.P(_searchParam.AssignedUserId.Value));
            if (_searchParam.CreatedByUserId != null) filter.Add("t.tbCreatedByUser_ID = " + filter.P(_searchParam.CreatedByUserId.Value));
            // The overlap search keeps an appointment that ends at or after DateStart and starts
            // at or before DateEnd; Within needs it wholly inside. For a search from 10:00 to
            // 12:00, an appointment from 09:00 to 11:00 passes by overlap but fails Within, since
            // 09:00 is before 10:00. A missing bound leaves that side open.
            bool within = _searchParam.DateSpanSearchType == DateSpanSearchType.Within;
            if (_searchParam.DateStart != null) filter.Add((within ? "t.dateStart >= " : "t.dateEnd >= ") + filter.P(_searchParam.DateStart.Value));
            if (_searchParam.DateEnd != null) filter.Add((within ? "t.dateEnd <= " : "t.dateStart <= ") + filter.P(_searchParam.DateEnd.Value));
            return Query(filter.Sorted(Appointments + filter.Where, "dateStart", "asc", "dateStart", _selectTopCount), filter.Values);
        }

        /// <summary>
        /// The technicians of the search and mandator, each with the number and minutes of his
        /// appointments on the day of DateStart.
        /// </summary>
        public DataTable GetDayData(TechnicianSearchParams _searchParams, long _mandatorId)
        {
            return Occupation(_searchParams, _mandatorId, 1);
        }

        /// <summary>
        /// As GetDayData, over the _daysInWeekMode days from the day of DateStart.
        /// </summary>
        public DataTable GetWeekData(TechnicianSearchParams _searchParams, int _daysInWeekMode, long _mandatorId)
        {
            return Occupation(_searchParams, _mandatorId, _daysInWeekMode);
        }

        /// <summary>
        /// The user's appointments of the mandator in the year that begins at _yearBeginsUTC.
        /// </summary>
        public DataTable GetYearData(long _userId, DateTime _yearBeginsUTC, long _mandatorId)
        {
            // The year is half-open: an appointment counts if it ends at or after the year's start
            // and starts before the next year's start. So an appointment running across the turn
            // of the year appears in both years. Stand-by tasks are left out.
            return Query(Appointments + " WHERE t.tbUser_ID = @p0 AND t.tbMandator_ID = @p1 AND t.discriminator = @p4 AND t.dateEnd >= @p2 AND t.dateStart < @p3 ORDER BY t.dateStart, t.tbTask_ID",
                _userId, _mandatorId, _yearBeginsUTC, _yearBeginsUTC.AddYears(1), TaskType.TechnicianAppointment);
        }

        /// <summary>
        /// The holidays of the working hour group of the category of the appointment's case.
        /// </summary>
        public DataTable GetHolidays(long _technicianAppointmentId)
        {
            // Inner joins walk from task to case (by shared header), then to category, working
            // hour group and holidays. An appointment without a case or category gives an empty
            // table.
            return Query("SELECT h.* FROM tbHoliday h JOIN tbSupportCategory sc ON sc.tbWorkingHourGroup_ID = h.tbWorkingHourGroup_ID JOIN tbSupportCase c ON c.tbSupportCategory_ID = sc.tbSupportCategory_ID"
                         + " JOIN tbTask t ON t.tbTaskHeader_ID = c.tbTaskHeader_ID WHERE t.tbTask_ID = @p0 ORDER BY h.holidayDate", _technicianAppointmentId);
        }

        /// <summary>
        /// The user's other appointments of the mandator, neither cancelled nor deleted, whose span
        /// overlaps the task's.
        /// </summary>
        public int GetNumberTechnicianAppointmentsOverlapping(Task _ta, long _userId, long _mandatorId)
        {
            // This is a strict overlap, so a neighbour ending exactly when this task starts is not
            // counted. The task's own row is skipped by id. A row with a NULL status makes the NOT
            // test NULL, so it is not counted either.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbTask t WHERE t.tbUser_ID = @p0 AND t.tbMandator_ID = @p1 AND t.tbTask_ID <> @p2 AND t.discriminator = @p5"
                                          + " AND NOT (t.status = ANY(@p6)) AND t.dateStart < @p4 AND t.dateEnd > @p3",
                _userId, _mandatorId, _ta.Id, _ta.dateStart, _ta.dateEnd, TaskType.TechnicianAppointment, new[] { TaskStatus.cancelled, TaskStatus.deleted }));
        }

        /// <summary>
        /// The minutes of the user's other appointments of the mandator, neither cancelled nor
        /// deleted, that lie between the dates.
        /// </summary>
        public int GetTechnicianAppointmentsLevelOfOccupation(Task _ta, DateTime _minDate, DateTime _maxDate, long _userId, long _mandatorId)
        {
            // Only appointments wholly between _minDate and _maxDate count; one reaching past
            // either bound adds nothing. Convert.ToInt32 rounds a fractional total to a whole
            // minute.
            return Convert.ToInt32(Scalar("SELECT " + Minutes + " FROM tbTask t WHERE t.tbUser_ID = @p0 AND t.tbMandator_ID = @p1 AND t.tbTask_ID <> @p2 AND t.discriminator = @p5"
                                          + " AND NOT (t.status = ANY(@p6)) AND t.dateStart >= @p3 AND t.dateEnd <= @p4",
                _userId, _mandatorId, _ta.Id, _minDate, _maxDate, TaskType.TechnicianAppointment, new[] { TaskStatus.cancelled, TaskStatus.deleted }));
        }

        /// <summary>
        /// There is no discriminator or status condition, so stand-by and cancelled tasks come too.
        /// Both bounds are inclusive, and rows are grouped per technician. An empty id list matches
        /// nothing.
        /// </summary>
        public DataTable LoadTasksForTimeFrame(List<long> _technicianIDs, DateTime _firstMidnightOfWeek, DateTime _lastMidnightOfWeek, long _mandatorId)
        {
            return Query(Appointments + " WHERE t.tbUser_ID = ANY(@p0) AND t.tbMandator_ID = @p3 AND t.dateEnd >= @p1 AND t.dateStart <= @p2 ORDER BY t.tbUser_ID, t.dateStart, t.tbTask_ID",
                _technicianIDs.ToArray(), _firstMidnightOfWeek, _lastMidnightOfWeek, _mandatorId);
        }

        private DataTable Occupation(TechnicianSearchParams _searchParams, long _mandatorId, int _days)
        {
            // A technician must belong to the mandator through his primary role (u.tbRole_ID) or
            // through a role linked in tbUser_tbRole. One mandator placeholder is reused here and
            // in both subqueries.
            CaseQueryFilter filter = TechnicianDAO.Filter(_searchParams);
            string mandator = filter.P(_mandatorId);
            filter.Add("EXISTS (SELECT 1 FROM tbRole ro WHERE ro.tbMandator_ID = " + mandator
                       + " AND (ro.tbRole_ID = u.tbRole_ID OR ro.tbRole_ID IN (SELECT ur.tbRole_ID FROM tbUser_tbRole ur WHERE ur.tbUser_ID = u.tbUser_ID)))");
            // The window starts at midnight of DateStart, whatever its time, and spans _days whole
            // days. For example, 14:30 with 7 days covers midnight of that day to midnight seven
            // days later.
            string from = filter.P(_searchParams.DateStart.Date);
            string to = filter.P(_searchParams.DateStart.Date.AddDays(_days));
            // Both subqueries use a strict overlap with no discriminator or status test. Minutes
            // are not clipped to the window: an appointment from 22:00 the day before until 02:00
            // adds all 240 minutes to the day.
            string sql = "SELECT " + TechnicianDAO.TechnicianColumns
                         + ", (SELECT COUNT(*) FROM tbTask t WHERE t.tbUser_ID = u.tbUser_ID AND t.tbMandator_ID = " + mandator + " AND t.dateStart < " + to + " AND t.dateEnd > " + from + ") AS appointmentCount"
                         + ", (SELECT " + Minutes + " FROM tbTask t WHERE t.tbUser_ID = u.tbUser_ID AND t.tbMandator_ID = " + mandator + " AND t.dateStart < " + to + " AND t.dateEnd > " + from + ") AS bookedMinutes"
                         + " FROM tbUser u" + filter.Where;
            return Query(filter.Sorted(sql, "lastName", "asc", "lastName", _searchParams.MaxResultCount), filter.Values);
        }
    }
}
