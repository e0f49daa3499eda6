using System;
using System.Data;
using System.Collections.Generic;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITechnicianAppointmentDAO.
	/// </summary>
	public interface ITechnicianAppointmentDAO
	{
		/// <summary>
		/// Loads a technician appointment with the given ID
		/// </summary>
		/// <param name="_id">TechnicianAppointment DBID</param>
		/// <returns>TechnicianAppointment</returns>
		TechnicianAppointment LoadById(long _id);

		/// <summary>
		/// Saves a technician appointment
		/// </summary>
		/// <param name="_appointment">TechnicianAppointment</param>
		void SaveOrUpdate(TechnicianAppointment _appointment);

		/// <summary>
		/// Load technician appointments for the GridView in frmTechnicianAppointmentOverview
		/// </summary>
		DataTable GetTechnicianAppointments(TaskSearchParam _searchParam, long _mandatorId, int _selectTopCount);

		/// <summary>
		/// Loads the technician appointments for one day based on the given parameters
		/// </summary>
		DataTable GetDayData(TechnicianSearchParams _searchParams, long _mandatorId);

		/// <summary>
		/// Loads the technician appointments for one week based on the given parameters
		/// </summary>
		DataTable GetWeekData(TechnicianSearchParams _searchParams, int _daysInWeekMode, long _mandatorId);

		/// <summary>
		/// Loads the technician appointments for one year based on the given parameters
		/// </summary>
		/// <param name="_userId">long</param>
		/// <param name="_yearBeginsUTC">DateTime</param>
        /// <param name="_mandatorId">long</param>
		DataTable GetYearData(long _userId, DateTime _yearBeginsUTC, long _mandatorId);

        /// <summary>
        /// Loads all unavailabilities for the given technician appointment id
        /// </summary>
        /// <param name="_technicianAppointmentId">long</param>
        DataTable GetHolidays(long _technicianAppointmentId);

		/// <summary>
		/// Returns the number of technician appointments that overlap with the given task
		/// </summary>
		/// <param name="_ta">Task</param>
		/// <param name="_userId">long</param>
        /// <param name="_mandatorId">long</param>
		/// <returns>int</returns>
		int GetNumberTechnicianAppointmentsOverlapping(Task _ta, long _userId, long _mandatorId);

		/// <summary>
		/// Returns the sum in seconds of technician appointments that overlap with the given task
		/// </summary>
		/// <param name="_ta">Task</param>
		/// <param name="_minDate">DateTime</param>
		/// <param name="_maxDate">DateTime</param>
		/// <param name="_userId">long</param>
        /// <param name="_mandatorId">long</param>
		/// <returns>int</returns>
		int GetTechnicianAppointmentsLevelOfOccupation(Task _ta, DateTime _minDate, DateTime _maxDate, long _userId, long _mandatorId);

        /// <summary>
        /// Loads appointments and unavailabilities for the given technicians in specified timeframe
        /// If no technician is passed, an empty datatable is returned
        /// </summary>
        /// <param name="_technicianIDs">long</param>
        /// <param name="_firstMidnightOfWeek">DateTime</param>
        /// <param name="_lastMidnightOfWeek">DateTime</param>
        /// <param name="_mandatorId">long</param>
        DataTable LoadTasksForTimeFrame(List<long> _technicianIDs, DateTime _firstMidnightOfWeek, DateTime _lastMidnightOfWeek, long _mandatorId);
	}
}
