using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for query Service-Calls.
	/// </summary>
	public interface IServiceCallDAO {
		/// <summary>
		/// Loads one service call by its database id.
		/// </summary>
		ServiceCall LoadById(long _id);

		/// <summary>
		/// Loads the service call that belongs to the task.
		/// </summary>
		ServiceCall LoadByTaskId(long _taskId);

		/// <summary>
		/// Stores a new or changed service call.
		/// </summary>
		void Save(ServiceCall _call);

		/// <summary>
		/// Get a list of those services calls that are going to be deleted according to their status and current ttl
		/// </summary>
		/// <returns>A list of service calls.</returns>
		IList GetServiceCallsForDeletion(bool _excludeAlreadyQueued);

		/// <summary>
		/// Loads the assigned service calls of logged out users.
		/// </summary>
		/// <param name="_loggedInUserIds">
		/// Tb ids of users that are currently logged in
		/// </param>
		/// <returns>
		/// A collection of service calls owned by users that are not logged in
		/// </returns>
		IList LoadAssignedServiceCallsOfLoggedOutUsers(List<long> _loggedInUserIds);

		/// <summary>
		/// Loads the related support case.
		/// </summary>
		/// <param name="_serviceCall">The service call.</param>
		/// <returns>
		/// A related support case or null
		/// </returns>
		Case LoadRelatedSupportCase(ServiceCall _serviceCall);

		/// <summary>
		/// Counts the service calls for case in given status.
		/// </summary>
		/// <param name="_supportCase">The _support case.</param>
		/// <param name="_statusList"></param>
		/// <returns>
		/// 	<para>How many service calls are in given status</para>
		/// 	<para>Usefull for eg. determine if uncompleted service calls are around.</para>
		/// </returns>
		int CountServiceCallsForCaseInStatus(Case _supportCase, List<int> _statusList);

		/// <summary>
		/// Counts the service calls for case not in given status.
		/// </summary>
		/// <param name="_supportCase">The support case.</param>
		/// <param name="_statusList">  </param>
		/// <returns>
		/// 	<para>How many service calls are NOT in given status</para>
		/// 	<para>Usefull for eg. determine if uncompleted service calls are around.</para>
		/// </returns>
		int CountServiceCallsForCaseNotInStatus(Case _supportCase, List<int> _statusList);

		/// <summary>
		/// Loads the custom attribute header for the given service call that notes information.
		/// </summary>
		/// <param name="_serviceCall">The service call.</param>
		/// <returns>related custom attribute header</returns>
		CustomAttributeHeader LoadCustomAttributeHeaderOfCaseByServiceCall(ServiceCall _serviceCall);

		/// <summary>
		/// Returns the service calls of the incident whose status is in the list, or all of them when the list is null.
		/// </summary>
		List<ServiceCall> LoadServiceCallsForCase(Case _incident, List<int> _serviceCallStatus);
	}
}
