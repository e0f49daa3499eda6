using System;
using System.Data;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	public class TechnicianAppointmentManager : ITechnicianAppointmentManager
	{
		private ITaskWorkflowManager taskWorkflowManager;
		private ITechnicianAppointmentDAO technicianAppointmentDAO;
		private IGlobalSettings globalSettings;

		public ITaskWorkflowManager TaskWorkflowManager
		{
			set
			{
				taskWorkflowManager = value;
			}
		}

		public ITechnicianAppointmentDAO TechnicianAppointmentDAO
		{
			set
			{
				technicianAppointmentDAO = value;
			}
		}

		public IGlobalSettings GlobalSettings
		{
			set
			{
				globalSettings = value;
			}
		}
		
		#region ITechnicianAppointmentManager Members

		public TechnicianAppointment GetById(long _id)
		{
			return technicianAppointmentDAO.LoadById(_id);
		}

		public void SaveOrUpdate(TechnicianAppointment _appointment)
		{
			taskWorkflowManager.SaveTask(_appointment);
		}
		public void SaveOrUpdate(TechnicianAppointment _appointment, Case _case)
		{
			taskWorkflowManager.SaveTask(_appointment, _case);
		}
		
		public DataTable GetByTechnicianIdAndDay(TaskSearchParam _searchParam, User _currentUser)
		{
			// Works on a copy so the caller's search parameters are left unchanged.
			TaskSearchParam dayParams = new TaskSearchParam(_searchParam);

			// Set the date limit to get all the appointments within one day
			dayParams.DateEnd = dayParams.DateStart.Value.AddDays(1.0).AddSeconds(-1.0);

			// This is the tricky part, we set this flag to true to get all the stand by tasks 
			dayParams.SearchStandByTasks = true;

            return technicianAppointmentDAO.GetTechnicianAppointments(dayParams, _currentUser.currentRole.mandator.Id, globalSettings.selectTopNumber);
		}

		/// <summary>
		/// return a datatable that has information about a technician's appointment for a particular time period.
		/// </summary>  
        /// <param name="_currentUser"></param>       
		/// <param name="_searchParam">Includes date start, date end, technician, location, case number, task number
		/// and max result count.</param>
		/// <returns>DataRow contains information about appointment</returns>
		public virtual DataTable GetTechnicianAppointments(TaskSearchParam _searchParam, User _currentUser)
		{
            return technicianAppointmentDAO.GetTechnicianAppointments(_searchParam, _currentUser.currentRole.mandator.Id, globalSettings.selectTopNumber);
		}

	    /// <summary>
		/// return a datatable that has information about a technician's appointment for a particular time period.
		/// Note: it uses the zip code of the search params as technician zip code to search.
		/// </summary>  
		/// <param name="_searchParams">Use result count and date parameter from the search params</param>
		/// <returns></returns>
		public DataTable GetDayData(TechnicianSearchParams _searchParams, User _currentUser)
		{			
			TechnicianSearchParams searchParams = new TechnicianSearchParams(_searchParams);
			searchParams.TechnicianZipCode = searchParams.ZipCode;
			searchParams.ZipCode = string.Empty;
			// Set the limit to 0 to get all results.
			searchParams.MaxResultCount = 0;						

			// get the list of technician whose zip code contains the zip code of case.
			DataTable dayData = technicianAppointmentDAO.GetDayData(searchParams, _currentUser.currentRole.mandator.Id);
			
			DataColumn highlight1 = new DataColumn("highlight", typeof(Boolean) );
			dayData.Columns.Add(highlight1);
			foreach(DataRow row in dayData.Rows)
			{
				row["highlight"] = true;
			}
			
			// get other technician with partial zipcode matching
			// change search parameter
			TechnicianSearchParams searchParamsGetPartialZipCodeMatched = new TechnicianSearchParams(_searchParams);
			searchParamsGetPartialZipCodeMatched.TechnicianZipCode = string.Empty;
			
			DataTable technicianzipCodeMatched = technicianAppointmentDAO.GetDayData(searchParamsGetPartialZipCodeMatched, _currentUser.currentRole.mandator.Id);

			// if the technician was not found, let's do multiple attempts, shorten the zip code
			string newZipCode = searchParamsGetPartialZipCodeMatched.ZipCode.Trim();
			// The loop ends when rows are found or the zip code is used up. With no match it runs
			// one query per character, and ZipCode must not be null because Trim is called on it.
			while(technicianzipCodeMatched.Rows.Count <= 0 &&
				newZipCode.Length > 0)
			{
                newZipCode = newZipCode.Trim();
                newZipCode = newZipCode.Remove(newZipCode.Length - 1);
				searchParamsGetPartialZipCodeMatched.ZipCode = newZipCode;
				technicianzipCodeMatched = technicianAppointmentDAO.GetDayData(searchParamsGetPartialZipCodeMatched, _currentUser.currentRole.mandator.Id);
			}
			
			// Add all the datarow
			dayData.PrimaryKey = new DataColumn[]{ dayData.Columns["tbUser_ID"] };
			technicianzipCodeMatched.PrimaryKey = new DataColumn[] {technicianzipCodeMatched.Columns["tbUser_ID"]};
			foreach(DataRow row in technicianzipCodeMatched.Rows)
			{
				if(!dayData.Rows.Contains(row["tbUser_ID"]) )
					dayData.ImportRow(row);
			}
			return dayData;
		}

		/// <summary>
		/// Same two-pass zip code search as GetDayData, but over a week of _daysInWeekMode days.
		/// This method clears TechnicianZipCode with null where GetDayData uses an empty string.
		/// </summary>
		public DataTable GetWeekData(TechnicianSearchParams _searchParams, int _daysInWeekMode, User _currentUser)
		{
			TechnicianSearchParams searchParams = new TechnicianSearchParams(_searchParams);
			searchParams.TechnicianZipCode = searchParams.ZipCode;
			searchParams.ZipCode = string.Empty;
			// Set the limit to 0 to get all results.
			searchParams.MaxResultCount = 0;						

			// get the list of technician whose zip code contains the zip code of case.
			DataTable weekData = technicianAppointmentDAO.GetWeekData(searchParams, _daysInWeekMode, _currentUser.currentRole.mandator.Id);
			
			DataColumn highlight1 = new DataColumn("highlight", typeof(Boolean) );
			weekData.Columns.Add(highlight1);
			foreach(DataRow row in weekData.Rows)
			{
				row["highlight"] = true;
			}
			
			// get other technician with partial zipcode matching
			// change search parameter
			TechnicianSearchParams searchParamsGetPartialZipCodeMatched = new TechnicianSearchParams(_searchParams);
			searchParamsGetPartialZipCodeMatched.TechnicianZipCode = null;
			
			DataTable technicianzipCodeMatched = technicianAppointmentDAO.GetWeekData(searchParamsGetPartialZipCodeMatched, _daysInWeekMode, _currentUser.currentRole.mandator.Id);

            string newZipCode = searchParamsGetPartialZipCodeMatched.ZipCode.Trim();
            
			// if the technician was not found, let's do multiple attempts, shorten the zip code
			while(technicianzipCodeMatched.Rows.Count <= 0 && newZipCode.Length > 0)
			{
                newZipCode = newZipCode.Trim();
                newZipCode = newZipCode.Remove(newZipCode.Length - 1);
				searchParamsGetPartialZipCodeMatched.ZipCode = newZipCode;
				technicianzipCodeMatched = technicianAppointmentDAO.GetWeekData(searchParamsGetPartialZipCodeMatched, _daysInWeekMode, _currentUser.currentRole.mandator.Id);
			}
			
			// Add all the datarow
			weekData.PrimaryKey = new DataColumn[]{ weekData.Columns["tbUser_ID"] };
			technicianzipCodeMatched.PrimaryKey = new DataColumn[] {technicianzipCodeMatched.Columns["tbUser_ID"]};
			foreach(DataRow row in technicianzipCodeMatched.Rows)
			{
				if(!weekData.Rows.Contains(row["tbUser_ID"]) )
					weekData.ImportRow(row);
			}
			return weekData;
		}
		
		public DataTable GetYearData(long _userId, DateTime _yearBeginsUTC, User _currentUser)
		{
			return technicianAppointmentDAO.GetYearData(_userId, _yearBeginsUTC, _currentUser.currentRole.mandator.Id);
		}
		public DataTable GetHolidays(long _technicianAppointmentId)
		{
			return technicianAppointmentDAO.GetHolidays(_technicianAppointmentId);
		}
		
		public bool CheckTechnicianAppointmentOverlapping(Task _ta, long _userId, long _mandatorId)
		{
			long nbTechnicianAppointments = technicianAppointmentDAO.GetNumberTechnicianAppointmentsOverlapping(_ta, _userId, _mandatorId);
			return nbTechnicianAppointments != 0;
		}

		/// <summary>
		/// Returns true when adding the task would push the technician's booked minutes between
		/// _minDate and _maxDate above maxOccupationLevel hours. Example: 420 minutes already
		/// booked plus a 90-minute task gives 510, which exceeds 8 * 60 = 480.
		/// </summary>
		public virtual bool CheckTechnicianAppointmentsLevelOfOccupationExceeded(Task _ta, DateTime _minDate, DateTime _maxDate, long _userId, Mandator _mandator)
		{
			// This method should only be called
			// when start and end date fall within the same day
			if (_ta.dateStart.Date < _ta.dateEnd.Date)
				return true;

			int _currentlyAddedMinutes = technicianAppointmentDAO.GetTechnicianAppointmentsLevelOfOccupation(_ta, _minDate, _maxDate, _userId, _mandator.Id);

			TimeSpan _diff = _ta.dateEnd - _ta.dateStart;
			// The cast truncates, so the seconds of a partial minute are dropped.
			int _newAddedMinutes = (int)_diff.TotalMinutes + _currentlyAddedMinutes;

			return _newAddedMinutes > _mandator.maxOccupationLevel * 60;
		}

		/// <summary>
		/// Statuses 0, 1 and 2 return false; every other status returns true.
		/// </summary>
		public bool IsPermissionChangeStatus(int _status)
		{
			switch(_status)
			{
				case 0:
				case 1:
				case 2:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Only status 2 is read-only.
		/// </summary>
		public virtual bool HasReadOnly(int _status)
		{
			switch(_status)
			{		
				case 2:
					return true;
				default:
					return false;
			}
		}

		/// <summary> Get technician appointments for the time frame beginning
		/// at _firstMidnightOfWeek and ending at _lastMidnightOfWeek.
		/// Only select for the Technician-IDs passed in _technicianIDs. </summary>  
		public DataTable GetTasksForTimeFrame(List<long> _technicianIDs, DateTime _firstMidnightOfWeek, DateTime _lastMidnightOfWeek, User _user)
		{
			return technicianAppointmentDAO.LoadTasksForTimeFrame(_technicianIDs, _firstMidnightOfWeek, _lastMidnightOfWeek, _user.currentRole.mandator.Id);
		}
		#endregion

	}
}
