using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access to load <code>Task</code> objects from storage
	/// </summary>
	public interface ITaskDAO
	{
		/// <summary>
		/// Load a task object by unique id
		/// </summary>
		/// <param name="_id">unique object id</param>
		/// <returns>Task</returns>
		Task LoadById(long _id);

        /// <summary>
        /// Load a list of tasks by taskheader object id
        /// </summary>
        List<Task> LoadTasksByTaskHeaderId(long _taskHeaderId);

		/// <summary>
		/// Saves the given task object
		/// </summary>
		/// <param name="_task">Task</param>
		void Save(Task _task);

		/// <summary>
		/// Loads all tasks of a specific request for change
		/// </summary>
		/// <param name="_requestForChange">RequestForChange</param>
		/// <returns>IList</returns>
		IList LoadTasksOfRequestForChange(RequestForChange _requestForChange);

		/// <summary>
		/// Loads all tasks from change object
		/// </summary>
		/// <param name="_change">Change</param>
		/// <returns>IList</returns>
		IList LoadTasksOfChange(Change _change);

		/// <summary>
		/// Loads all tasks from changetemplate object
		/// </summary>
		/// <param name="_changeTemplate">ChangeTemplate</param>
		/// <returns>IList</returns>
		IList LoadTasksOfChangeTemplate(ChangeTemplate _changeTemplate);

		/// <summary>
		/// Loads all tasks of the provided CIs within the given timespan
		/// </summary>
		/// <param name="_configurationItems">IList</param>
		/// <param name="_dateStart">DateTime</param>
		/// <param name="_dateEnd">DateTime</param>
		/// <returns>IList</returns>
		IList GetTasksOfConfigurationItemsWithinDateRange(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd);

		/// <summary>
		/// Deletes all tasks of a ChangeTemplate
		/// </summary>
		/// <param name="_changeTemplate">ChangeTemplate</param>
		void DeleteTasksForChangeTemplate(ChangeTemplate _changeTemplate);

		/// <summary>
		/// Deletes a single task
		/// </summary>
		/// <param name="_task">Task</param>
		void Delete(Task _task);


		/// <summary>
		/// Loads the next task in the querde  to be used for forward/search scheduleof a change (FSC)
		/// </summary>
		/// <param name="_task">Task</param>
		/// <param name="_statusOfNextTask">int</param>
		/// <returns>Task</returns>
		Task LoadNextFSCTaskByStatus(Task _task, int _statusOfNextTask);

		/// <summary>
		/// Loads all tasks that match the given filter criteria
		/// </summary>
		/// <param name="_tbConfiguration_ID">long</param>
		/// <param name="_month">int</param>
		/// <param name="_year">int</param>
		/// <param name="_sortColumn">string</param>
		/// <param name="_sortDirection">string</param>
		/// <returns>DataTable</returns>
		[Obsolete]
		DataTable FindTasksWithFilters(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection);

		/// <summary>
		/// Loads all tasks that match the given filter criteria formatted for export
		/// </summary>
		/// <param name="_tbConfiguration_ID">long</param>
		/// <param name="_month">int</param>
		/// <param name="_year">int</param>
		/// <param name="_sortColumn">string</param>
		/// <param name="_sortDirection">string</param>
		/// <returns>DataTable</returns>
		[Obsolete]
		DataTable FindTasksWithFiltersForExport(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection);

		/// <summary>
		/// Loads the appointments which are related to the current case entered in the parameter
		/// </summary>
		/// <param name="_case">Case</param>
		/// <returns>DataTable</returns>
		[Obsolete]
		DataTable FindTasksOfCase(Case _case);

		/// <summary>
		/// Loads the appointments which are related to the current change entered in the parameter
		/// </summary>
		/// <param name="_change">Change</param>
		/// <returns>DataTable</returns>
		DataTable FindTasksOfChange(Change _change);

		/// <summary>
		/// Loads all tasks of selected Configuration Item Fsc
		/// </summary>
		/// <param name="_configurationItem">ConfigurationItem</param>
		/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
		/// <returns>DataTable</returns>
		[Obsolete]
		DataTable FindTasksOfConfigurationItemWithinDateRange(ConfigurationItem _configurationItem, DateTime _startDate, DateTime _endDate);

		/// <summary>
		/// Loads all tasks of selected FSC
		/// </summary>
		/// <param name="_forwardScheduleOfChanges">ForwardScheduleOfChanges</param>
		/// <returns>DataTable</returns>
		DataTable FindTasksOfForwardScheduleOfChanges(ForwardScheduleOfChanges _forwardScheduleOfChanges);

		/// <summary>
		/// Loads all tasks of a change template
		/// </summary>
		/// <param name="_changeTemplate">ChangeTemplate</param>
		/// <returns>DataTable</returns>
		DataTable FindTasksOfChangeTemplate(ChangeTemplate _changeTemplate);

		/// <summary>
		/// Loads all tasks of a request for change
		/// </summary>
		/// <param name="_requestForChange">RequestForChange</param>
		/// <returns>DataTable</returns>
		DataTable FindTasksOfRequestForChange(RequestForChange _requestForChange);

		/// <summary>
		/// Filters tasks by several criteria at once, from business-object ID and description to
		/// status, date range and discriminator, within one configuration. Sort column and
		/// direction are passed as plain strings, so callers must supply values the data layer
		/// accepts. The status is an int code, as it is elsewhere in this interface, for example in
		/// LoadNextFSCTaskByStatus and the appointment status updates. Unlike most finders here,
		/// this one takes IDs and strings instead of domain objects, so it can be called without
		/// loading the configuration item.
		/// </summary>
		DataTable FindTasksOfConfigurationItem(string _boId, string _description, int _status, DateTime _startDate, DateTime _endDate, string _discriminator, long _tbConfiguration_ID, string _sortColumn, string _sortDirection);

		/// <summary>
		/// Returns the number of tasks that overlap with the current one
		/// </summary>
		/// <param name="_task">Task</param>
		/// <returns>int</returns>
		int GetNumberTasksOverlappingWithCurrentTask(Task _task);

		/// <summary>
		/// Loads all tasks for a Malfunction Report
		/// </summary>
		/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
		/// <param name="_orderColumn">string</param>
		/// <param name="_sortOrder">string</param>
		/// <param name="_includeChangeTasks">bool</param>
		/// <param name="_prepareForDisplay">bool</param>
		/// <param name="_tbMandatorID">long</param>
		/// <returns>DataTable</returns>
		DataTable LoadMalfunctionReportData(DateTime _startDate, DateTime _endDate, string _orderColumn, string _sortOrder, bool _includeChangeTasks, bool _prepareForDisplay, long _tbMandatorID);

		/// <summary>
		/// Loads all downtime tasks of a specific year for Availability Report
		/// </summary>
		/// <param name="_ciID">ConfigurationItem Id</param>
		/// <param name="_reportYear">int</param>
		/// <returns>IList</returns>
		IList LoadTasksOfAvailabilityReport(long _ciID, int _reportYear);

		/// <summary>
		/// Loads all tasks of a certain case with returncode 40 (when the case has been solved)
		/// </summary>
		/// <param name="_supportCase">Case</param>
		/// <param name="_mandator">Mandator</param>
		/// <returns>DataTable</returns>
		DataTable FindTasksOfCase40(Case _supportCase, Mandator _mandator);

		/// <summary>
		/// Loads all overdue tasks
		/// </summary>
		/// <returns>IList</returns>
		IList LoadOverdueTasks();

        /// <summary>
        /// Updates the status of all appointments with the given assignee between the given period
        /// The status is only updated if the appointments current status is ongoing
        /// </summary>
        /// <param name="_periodFrom">The start of the period</param>
        /// <param name="_periodTo">The end of the period</param>
        /// <param name="_assigneeId">The assignee of the tasks</param>
        /// <param name="_status">The new status</param>
        void UpdateAppointmentStatusByAssignee(DateTime _periodFrom, DateTime _periodTo, long _assigneeId, int _status);

        /// <summary>
        /// Updates the status of all appointments having the same working hour id between the given period
        /// The status is only updated if the appointments current status is ongoing
        /// </summary>
        /// <param name="_periodFrom">The start of the period</param>
        /// <param name="_periodTo">The end of the period</param>
        /// <param name="_workingHourId">The working hour id the appointments have</param>
        /// <param name="_status">The new status</param>
        void UpdateAppointmentStatusByWorkingHour(DateTime _periodFrom, DateTime _periodTo, long _workingHourId, int _status);
	}
}
