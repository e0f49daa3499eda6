using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access on unavailability of a user
	/// </summary>
	public interface IUserUnavailabilityDAO
	{
		/// <summary>
		/// Returns list of user unavailability
		/// </summary>
		/// <param name="_userId">long</param>
		/// <returns>IList</returns>
		IList GetUnavailability(long _userId);

		/// <summary>
		/// Returns a datatable with unavailability of passed user
		/// </summary>
		/// <param name="_userId">long</param>
		/// <returns>DataTable</returns>
		DataTable GetUnavailabilityDataTable(long _userId);

		/// <summary>
		/// Wrapper function for updating or inserting a delegate
		/// </summary>
		/// <param name="_unavailability">UserUnavailability</param>
		void SaveUnavailability(UserUnavailability _unavailability);

		/// <summary>
		/// Deletes unavailability of passed user
		/// </summary>
		/// <param name="_userId">long</param>
		void DeleteUnavailability(long _userId);
		
		/// <summary>
		/// Wrapper function for deleting a given unavailability
		/// </summary>
		/// <param name="_userUnavailability">UserUnavailability</param>
		void Delete(UserUnavailability _userUnavailability);

		/// <summary>
		/// Returns the unavailability for the specified user and the date in the GMT time zone, or null if the user is NOT unavailable on this date.
		/// </summary>
		/// <param name="_userId">long</param>
		/// <param name="_date">DateTime</param>
		/// <returns>UserUnavailability</returns>
		UserUnavailability LoadUnavailability(long _userId, DateTime _date);

		/// <summary>
		/// Returns a list of unavailabilities for specified users and timeframe
		/// </summary>
		/// <param name="_userIds">List long</param>
		/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
		/// <returns>IList</returns>
		IList LoadUnavailabilities(List<long> _userIds, DateTime _startDate, DateTime _endDate);
	}
}
