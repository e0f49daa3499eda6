using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Data
{

	/// <summary>
	/// List of methods for RequestForChange Object Query Process.
	/// </summary>
	public interface IRequestForChangeDAO
	{
		/// <summary>
		/// Load a RequestForChange by it´s id
		/// </summary>
		/// <param name="_id">Id of the RequestForChange</param>
		/// <returns>The RequestForChange</returns>
		RequestForChange LoadById(long _id);

		/// <summary>
		/// Loads a RequestForChange by it´s case id
		/// </summary>
		/// <param name="_id">case id of the RequestForChange</param>
		/// <returns>The RequestForChange</returns>
		RequestForChange LoadByCaseId(long _id);
		
		/// <summary>
		/// Loads a RequestForChange by it´s task id
		/// </summary>
		/// <param name="_taskId">task id of the RequestForChange</param>
		/// <returns>The RequestForChange</returns>
		RequestForChange LoadByTaskId(long _taskId);

		/// <summary>
		/// Save a RequestForChange
		/// </summary>
		/// <param name="_requestForChange">The RequestForChange</param>
		void Save(RequestForChange _requestForChange);

		/// <summary>
		/// Private change requests appear only when _showPrivateRFCs is true; the user and mandator
		/// ids scope the result.
		/// </summary>
		DataTable SearchRequestsForChange(RequestForChangeSearchParams _params, bool _showPrivateRFCs, long _tbUserId, long _tbMandatorId);

		/// <summary>
		/// Removes the user as assignee from every change request assigned to them, for example
		/// before the user is removed.
		/// </summary>
		void unassignUserFromRequestsForChange(User _user);

		/// <summary>
		/// Load the count of all unclosed requests for change related with the specified problem
		/// </summary>
		/// <param name="_problem">the problem to search for rfcs with</param>
		/// <returns>the count</returns>
		int LoadNumberUnclosedRequestsForChangeByProblem(Problem _problem);

		/// <summary>
		/// Removes the request for change and case relation by request for change id.
		/// </summary>
		/// <param name="_requestForChangeIds">The request for change id list.</param>
		void RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(long[] _requestForChangeIds);

		/// <summary>
		/// Returns the change requests that have crossed the escalation threshold.
		/// </summary>
		IList LoadRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold);

		/// <summary>
		/// Marks the same set that LoadRequestsForChangeMeetingRequirementsForEscalation returns;
		/// load first, then update, or the loaded list may be empty.
		/// </summary>
		void UpdateRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold);

		/// <summary>
		/// Retrieves the data for the Raw Data Export of RFCs from the database
		/// </summary>
		/// <param name="_startDate">the start date of the specified time period that should be exported</param>
		/// <param name="_endDate">the end date of the specified time period that should be exported</param>
		/// <param name="_onlyRejected">a filter that makes only returns the rejected RFCs</param>
		/// <param name="_sortColumn">the column that should be used to sort the table - not used at the moment</param>
		/// <param name="_sortOrder">the sort direction, allowed values are 'ASC' and 'DESC' - not used at the moment</param>
		/// <param name="_prepareForDisplay">a boolean flag that is to be true if the data is to be displayed in the gui (with html entities e.g.)</param>
		/// <param name="_tbMandatorID">the current tbMandatorID</param>
		/// <returns>the RFCs data in a format ready for export</returns>
		DataTable LoadRequestForChangesData(DateTime _startDate, DateTime _endDate, bool _onlyRejected, string _sortColumn, string _sortOrder, bool _prepareForDisplay, long _tbMandatorID);

		/// <summary>
		/// Loads the assigned rf cs of logged out users.
		/// </summary>
		/// <param name="_loggedInUserIds">
		/// a list of ids of users that are currently logged in
		/// </param>
		/// <returns>
		/// A <see cref="IList"/> of RequestForChanges assigned to users that are not logged in.
		/// </returns>
		IList LoadAssignedRFCsOfLoggedOutUsers(List<long> _loggedInUserIds);

		/// <summary>
		/// Gets the release by rf c list.
		/// </summary>
		/// <param name="_releaseID">The release ID.</param>
		/// <returns></returns>
		IList GetRfCByRelease(long _releaseID);

		/// <summary>
		/// Loads the name of the by change.
		/// </summary>
		/// <returns></returns>
		IList LoadByChangeId(long _changeId);

	}
}
