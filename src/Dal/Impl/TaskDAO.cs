/*
 * Loads, saves and deletes tasks, and builds the DataTables behind task lists and reports. Object
 * loads return Task rows through LoadById and LoadCollection, sorted by dateStart and then
 * tbTask_ID so that ties have a fixed order. The DataTable finders start from TaskList and either
 * append a fixed WHERE or build one with CaseQueryFilter, whose Add and P calls collect conditions
 * and values before Where, Values and Sorted are used. Spans are tested for overlap with a period
 * rather than containment, and two bulk updates set the status of technician appointments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Tasks are rows of tbTask. A case's tasks share its tbTaskHeader_ID; changes, change
    /// templates, requests for change and forward schedules of changes name theirs in their
    /// *AndTaskRelation tables. The task lists carry the columns of TaskColumnNames.
    /// </summary>
    public class TaskDAO : AbstractDAO, ITaskDAO
    {
        /// <summary>
        /// Each LEFT JOIN keeps tasks without a user, service call, support case or configuration
        /// item, with NULLs in those columns; the case is found through the shared tbTaskHeader_ID.
        /// external is true only when externalTicketId is neither NULL nor the empty string.
        /// </summary>
        private const string TaskList = "SELECT t.*, u.firstName, u.lastName, u.loginName, s.tbServiceCall_ID, c.tbSupportCase_ID, c.boSupportCaseId,"
                                        + " ci.boConfigurationItemId, ci.name AS configurationItemName, (t.externalTicketId IS NOT NULL AND t.externalTicketId <> '') AS external"
                                        + " FROM tbTask t LEFT JOIN tbUser u ON u.tbUser_ID = t.tbUser_ID LEFT JOIN tbServiceCall s ON s.tbTask_ID = t.tbTask_ID"
                                        + " LEFT JOIN tbSupportCase c ON c.tbTaskHeader_ID = t.tbTaskHeader_ID LEFT JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = t.tbConfigurationItem_ID";

        public Task LoadById(long _id)
        {
            return LoadById<Task>(_id);
        }

        public List<Task> LoadTasksByTaskHeaderId(long _taskHeaderId)
        {
            // LoadCollection returns a non-generic IList, so Cast and ToList turn it into a
            // List<Task>; a header without tasks gives an empty list.
            return LoadCollection<Task>("SELECT * FROM tbTask WHERE tbTaskHeader_ID = @p0 ORDER BY dateStart, tbTask_ID", _taskHeaderId).Cast<Task>().ToList();
        }

        public void Save(Task _task)
        {
            SaveObject(_task);
        }

        public IList LoadTasksOfRequestForChange(RequestForChange _requestForChange)
        {
            return LoadCollection<Task>("SELECT t.* FROM tbTask t JOIN tbRequestForChangeAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbRequestForChange_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _requestForChange);
        }

        public IList LoadTasksOfChange(Change _change)
        {
            return LoadCollection<Task>("SELECT t.* FROM tbTask t JOIN tbChangeAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbChange_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _change);
        }

        public IList LoadTasksOfChangeTemplate(ChangeTemplate _changeTemplate)
        {
            return LoadCollection<Task>("SELECT t.* FROM tbTask t JOIN tbChangeTemplateAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbChangeTemplate_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _changeTemplate);
        }

        /// <summary>
        /// The tasks of the items whose span overlaps the range.
        /// </summary>
        public IList GetTasksOfConfigurationItemsWithinDateRange(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd)
        {
            // A task counts when it starts no later than the range end (@p2) and ends no earlier
            // than the range start (@p1). For a range over days 1 to 10, a task from day 0 to day
            // 2 is included, but one that ends before day 1 is not.
            return LoadCollection<Task>("SELECT * FROM tbTask WHERE tbConfigurationItem_ID = ANY(@p0) AND dateStart <= @p2 AND dateEnd >= @p1 ORDER BY dateStart, tbTask_ID",
                CaseQueryFilter.Ids(_configurationItems), _dateStart, _dateEnd);
        }

        public void DeleteTasksForChangeTemplate(ChangeTemplate _changeTemplate)
        {
            throw new NotSupportedException();
        }

        public void Delete(Task _task)
        {
            DeleteObject(_task);
        }

        /// <summary>
        /// The earliest other task of the task's forward schedule of changes in the status; throws
        /// EmptyResultDataAccessException when there is none.
        /// </summary>
        public Task LoadNextFSCTaskByStatus(Task _task, int _statusOfNextTask)
        {
            // The subquery finds every forward schedule that holds the task, and the outer query
            // takes tasks of those schedules in the status. The second use of @p0 leaves the task
            // itself out, and LIMIT 1 after the sort picks the earliest start, the lower id on
            // ties.
            return LoadSingle<Task>("SELECT t.* FROM tbTask t JOIN tbForwardScheduleOfChangesAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID"
                                    + " WHERE r.tbForwardScheduleOfChanges_ID IN (SELECT tbForwardScheduleOfChanges_ID FROM tbForwardScheduleOfChangesAndTaskRelation WHERE tbTask_ID = @p0)"
                                    + " AND t.tbTask_ID <> @p0 AND t.status = @p1 ORDER BY t.dateStart, t.tbTask_ID LIMIT 1", _task, _statusOfNextTask);
        }

        /// <summary>
        /// The tasks of the configuration item that overlap the month.
        /// </summary>
        public DataTable FindTasksWithFilters(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection)
        {
            // A month outside 1 to 12 or a year out of range makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime monthStart = new DateTime(_year, _month, 1);
            CaseQueryFilter filter = new CaseQueryFilter();
            // The window runs from day 1 of the month up to, but not including, day 1 of the next;
            // AddMonths rolls month 12 into month 1 of the following year. A task counts when it
            // starts before the window ends and ends on or after its start.
            filter.Add("t.tbConfigurationItem_ID = " + filter.P(_tbConfiguration_ID)).Add("t.dateStart < " + filter.P(monthStart.AddMonths(1))).Add("t.dateEnd >= " + filter.P(monthStart));
            return Query(filter.Sorted(TaskList + filter.Where, _sortColumn, _sortDirection, "dateStart", 0), filter.Values);
        }

        public DataTable FindTasksWithFiltersForExport(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection)
        {
            // This gives the same rows and sort as the screen list.
            return FindTasksWithFilters(_tbConfiguration_ID, _month, _year, _sortColumn, _sortDirection);
        }

        public DataTable FindTasksOfCase(Case _case)
        {
            // The condition on c.tbSupportCase_ID drops the tasks that the LEFT JOIN left without
            // a case, so only tasks sharing the case's task header remain.
            return Query(TaskList + " WHERE c.tbSupportCase_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _case);
        }

        public DataTable FindTasksOfChange(Change _change)
        {
            return Query(TaskList + " JOIN tbChangeAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbChange_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _change);
        }

        public DataTable FindTasksOfConfigurationItemWithinDateRange(ConfigurationItem _configurationItem, DateTime _startDate, DateTime _endDate)
        {
            // This uses the same inclusive overlap test as
            // GetTasksOfConfigurationItemsWithinDateRange, with @p1 as the start and @p2 as the
            // end.
            return Query(TaskList + " WHERE t.tbConfigurationItem_ID = @p0 AND t.dateStart <= @p2 AND t.dateEnd >= @p1 ORDER BY t.dateStart, t.tbTask_ID", _configurationItem, _startDate, _endDate);
        }

        public DataTable FindTasksOfForwardScheduleOfChanges(ForwardScheduleOfChanges _forwardScheduleOfChanges)
        {
            return Query(TaskList + " JOIN tbForwardScheduleOfChangesAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbForwardScheduleOfChanges_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _forwardScheduleOfChanges);
        }

        public DataTable FindTasksOfChangeTemplate(ChangeTemplate _changeTemplate)
        {
            return Query(TaskList + " JOIN tbChangeTemplateAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbChangeTemplate_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _changeTemplate);
        }

        public DataTable FindTasksOfRequestForChange(RequestForChange _requestForChange)
        {
            return Query(TaskList + " JOIN tbRequestForChangeAndTaskRelation r ON r.tbTask_ID = t.tbTask_ID WHERE r.tbRequestForChange_ID = @p0 ORDER BY t.dateStart, t.tbTask_ID", _requestForChange);
        }

        /// <summary>
        /// The tasks of the configuration item; an empty text, a status below 0 and unset dates do
        /// not limit. The business id and description match from their start.
        /// </summary>
        public DataTable FindTasksOfConfigurationItem(string _boId, string _description, int _status, DateTime _startDate, DateTime _endDate, string _discriminator, long _tbConfiguration_ID, string _sortColumn, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.tbConfigurationItem_ID = " + filter.P(_tbConfiguration_ID));
            // The pattern is the value followed by '%', so "AB" matches "ab12" but not "x-ab";
            // ILIKE ignores case.
            if (!string.IsNullOrEmpty(_boId)) filter.Add("t.boTaskId ILIKE " + filter.P(_boId) + " || '%'");
            if (!string.IsNullOrEmpty(_description)) filter.Add("t.description ILIKE " + filter.P(_description) + " || '%'");
            // A status of -1 leaves the status open, while 0 filters on status 0.
            if (_status >= 0) filter.Add("t.status = " + filter.P(_status));
            // The start date bounds the task's end and the end date bounds its start, so the dates
            // give an overlap test rather than containment.
            if (_startDate != DateTime.MinValue) filter.Add("t.dateEnd >= " + filter.P(_startDate));
            if (_endDate != DateTime.MinValue) filter.Add("t.dateStart <= " + filter.P(_endDate));
            if (!string.IsNullOrEmpty(_discriminator)) filter.Add("t.discriminator = " + filter.P(_discriminator));
            return Query(filter.Sorted(TaskList + filter.Where, _sortColumn, _sortDirection, "dateStart", 0), filter.Values);
        }

        /// <summary>
        /// The other undeleted tasks of the task's configuration item whose span overlaps the task's.
        /// </summary>
        public int GetNumberTasksOverlappingWithCurrentTask(Task _task)
        {
            // Both comparisons are strict, so a task that ends exactly when this one starts does
            // not count. The parameters follow the argument order: item, id, start, end, deleted
            // status.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbTask WHERE tbConfigurationItem_ID = @p0 AND tbTask_ID <> @p1 AND status <> @p4 AND dateStart < @p3 AND dateEnd > @p2",
                _task.configurationItem, _task.Id, _task.dateStart, _task.dateEnd, TaskStatus.deleted));
        }

        /// <summary>
        /// The malfunction tasks (and change tasks when asked for) of the mandator that overlap the
        /// period, with their case and configuration item.
        /// </summary>
        public DataTable LoadMalfunctionReportData(DateTime _startDate, DateTime _endDate, string _orderColumn, string _sortOrder, bool _includeChangeTasks, bool _prepareForDisplay, long _tbMandatorID)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.tbMandator_ID = " + filter.P(_tbMandatorID)).Add("t.dateStart <= " + filter.P(_endDate)).Add("t.dateEnd >= " + filter.P(_startDate));
            // The discriminator must be one value of the array, which holds Malfunction alone or
            // Malfunction and ChangeManagement.
            filter.Add("t.discriminator = ANY(" + filter.P(_includeChangeTasks ? new[] { TaskType.Malfunction, TaskType.ChangeManagement } : new[] { TaskType.Malfunction }) + ")");
            return Query(filter.Sorted(TaskList + filter.Where, _orderColumn, _sortOrder, "dateStart", 0), filter.Values);
        }

        public IList LoadTasksOfAvailabilityReport(long _ciID, int _reportYear)
        {
            throw new NotSupportedException();
        }

        public DataTable FindTasksOfCase40(Case _supportCase, Mandator _mandator)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The scheduled and running tasks whose end is set and has passed.
        /// </summary>
        public IList LoadOverdueTasks()
        {
            // @p2 is DateTime.MinValue, so dateEnd > @p2 leaves out tasks without a set end.
            // dateEnd < @p0 compares against DateTime.UtcNow, and the status must be scheduled or
            // inProgress.
            return LoadCollection<Task>("SELECT * FROM tbTask WHERE dateEnd > @p2 AND dateEnd < @p0 AND status = ANY(@p1) ORDER BY dateEnd, tbTask_ID",
                DateTime.UtcNow, new[] { TaskStatus.scheduled, TaskStatus.inProgress }, DateTime.MinValue);
        }

        /// <summary>
        /// Sets the status of the assignee's technician appointments that overlap the period.
        /// </summary>
        public void UpdateAppointmentStatusByAssignee(DateTime _periodFrom, DateTime _periodTo, long _assigneeId, int _status)
        {
            // Only rows of type TechnicianAppointment change. @p0 and @p1 are the period and @p2
            // is the assignee, and the overlap test is inclusive at both ends.
            Execute("UPDATE tbTask SET status = @p3 WHERE discriminator = @p4 AND tbUser_ID = @p2 AND dateStart <= @p1 AND dateEnd >= @p0",
                _periodFrom, _periodTo, _assigneeId, _status, TaskType.TechnicianAppointment);
        }

        /// <summary>
        /// Sets the status of the technician appointments that overlap the period and belong to
        /// cases of categories with the working hour group.
        /// </summary>
        public void UpdateAppointmentStatusByWorkingHour(DateTime _periodFrom, DateTime _periodTo, long _workingHourId, int _status)
        {
            // UPDATE ... FROM joins each task to the support case with the same task header and to
            // that case's category. Only appointments of categories in the working hour group
            // change, and a task without a case finds no match and stays as it is.
            Execute("UPDATE tbTask t SET status = @p3 FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                    + " WHERE c.tbTaskHeader_ID = t.tbTaskHeader_ID AND sc.tbWorkingHourGroup_ID = @p2 AND t.discriminator = @p4 AND t.dateStart <= @p1 AND t.dateEnd >= @p0",
                _periodFrom, _periodTo, _workingHourId, _status, TaskType.TechnicianAppointment);
        }
    }
}
