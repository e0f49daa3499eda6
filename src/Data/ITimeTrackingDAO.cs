using System;
using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for ITimeTrackingDAO.
	/// </summary>
	public interface ITimeTrackingDAO
	{
		/// <summary>
		/// Load a TimeTracking by given id
		/// </summary>
		/// <param name="_id">id to load</param>
		/// <returns>TimeTracking</returns>
		TimeTracking LoadTimeTracking(long _id);
		
		/// <summary>
		/// Return DataTable with all time trackings for case from given list
		/// </summary>
		/// <param name="_currentAndSubCategoryIdList"></param>
		/// <param name="_showPrivate">bool</param>
		/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
        /// <param name="_tbMandatorID">Mandator.ID</param>
        /// <param name="_sortColumn">string</param>
        /// <param name="_sortDirection">string</param>
        /// <param name="_treeBranches">Hashtable</param>
        /// <param name="_prepareForUI">bool</param>
        /// <returns>DataTable</returns>
		DataTable GetRawDataExportTimeTracking(IList _currentAndSubCategoryIdList, bool _showPrivate, DateTime _startDate, DateTime _endDate, long _tbMandatorID, string _sortColumn, string _sortDirection, Hashtable _treeBranches, bool _prepareForUI);

		/// <summary>
		/// Returns DataTable with all time trackings for a case
		/// </summary>
		/// <param name="_supportCase">Case</param>
		/// <returns>DataTable</returns>
		DataTable LoadTimeTrackingForCase(Case _supportCase);

		/// <summary>
		/// Calculate new time tracking total time for give case
		/// </summary>
		/// <param name="_supportCase">Case</param>
		/// <returns>int</returns>
		int CalculateNewTimeTrackingTotal(Case _supportCase);

        /// <summary>
        /// Save a timetracking object
        /// </summary>
        void Save(TimeTracking _timeTracking);

		/// <summary>
		/// Delete a TimeTracking
		/// </summary>
		/// <param name="_timeTracking">TimeTracking to delete</param>
		void Delete(TimeTracking _timeTracking);
	}
}
