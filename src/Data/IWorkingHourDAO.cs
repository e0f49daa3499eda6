using System;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface deining database access methods for accessing workinghours
	/// </summary>
	public interface IWorkingHourDAO
	{
		/// <summary>
		/// Returns number of valid workinghours, this is usefull to determine if at least one valid working hour exists for workinghourgroup
		/// </summary>
		int ValidWorkingHourCount(WorkingHourGroup _workingHourGroup);

		/// <summary>
		/// Finds current workinghour for given workinghourgroup and date
		/// </summary>
		WorkingHour LoadCurrentWorkingHour(DateTime _localTime, DayOfWeek _localDayOfWeek, WorkingHourGroup _workingHourGroup);

		/// <summary>
		/// Saves a workinghour
		/// </summary>
		void SaveWorkingHour(WorkingHour _workingHour);

		/// <summary>
		/// Loads a workinghour by its id
		/// </summary>
		WorkingHour LoadWorkingHourById(long _id);

		/// <summary>
		/// Returns workinghours of workinghourgroup
		/// </summary>
		System.Collections.IList LoadWorkingHoursOfGroup(WorkingHourGroup _workingHourGroup, string _orderColumn, string _orderDirection);
	}
}
