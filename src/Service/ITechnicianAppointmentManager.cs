using System.Data;
using System.Collections.Generic;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Technician appointments and the calendar views of day, week and year.
	/// </summary>
	public interface ITechnicianAppointmentManager
	{
        TechnicianAppointment GetById(long _id);
        void SaveOrUpdate(TechnicianAppointment _appointment);
        /// <summary>
        /// The overload with a case also saves the appointment's relation to that case.
        /// </summary>
        void SaveOrUpdate(TechnicianAppointment _appointment, Case _case1);
		DataTable GetByTechnicianIdAndDay(TaskSearchParam _searchParam, User _currentUser);
		DataTable GetTechnicianAppointments(TaskSearchParam _searchParam, User _currentUser);
        /// <summary>
        /// day data table containing fields like userid, id, status, type, description, place, full_address, start_date... etc..
        /// </summary>
        DataTable GetDayData(TechnicianSearchParams _searchParams, User _currentUser);

        /// <summary>
        /// The days in week mode sets how many days the week view covers.
        /// </summary>
        DataTable GetWeekData(TechnicianSearchParams _searchParams, int _daysInWeekMode, User _currentUser);

        /// <summary>
        /// The year start is given in UTC.
        /// </summary>
        DataTable GetYearData(long _userId, System.DateTime _yearBeginsUTC, User _currentUser);

		DataTable GetHolidays(long _technicianAppointmentId);

		/// <summary>
		/// Checks whether the task overlaps the user's other appointments within the mandator.
		/// </summary>
		bool CheckTechnicianAppointmentOverlapping(Task _ta, long _userId, long _mandatorId);

		/// <summary>
		/// Checks whether the user's load between the two dates passes the mandator's limit with
		/// this task.
		/// </summary>
		bool CheckTechnicianAppointmentsLevelOfOccupationExceeded(Task _ta, System.DateTime _minDate, System.DateTime _maxDate, long _userId, Mandator _mandator);
		/// <summary>
		/// Checks, if the task with the given status change permission.
		/// </summary>
		bool IsPermissionChangeStatus(int _status);
		/// <summary>
		/// Checks, if the task with the given status is readonly.
		/// </summary>
		bool HasReadOnly(int _status);
        /// <summary>
        /// Returns tasks of the listed technicians between the two week midnights.
        /// </summary>
        DataTable GetTasksForTimeFrame(List<long> _technicianIDs, System.DateTime _firstMidnightOfWeek, System.DateTime _lastMidnightOfWeek, User _user);
	}
}
