using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Tasks, their lookup by owner object, availability figures and searches.
    /// </summary>
    public interface ITaskManager
    {
        void SaveTask(Task _task);

        // GENERATE BO ID
        String GenerateBoId(Task _task);

        Task GetTaskById(long _id);

        /// <summary>
        /// Returns every task under one task header.
        /// </summary>
        List<Task> GetTasksByTaskHeaderId(long _taskHeaderId);

        // DELETE TASK
        void DeleteTask(Task _task);

        // Load tasks of a change

        IList GetTasksOfChange(Change _change);

        // Load tasks of a change template
        IList GetTasksOfChangeTemplate(ChangeTemplate _changeTemplate);

        // Load tasks of a request for change
        IList GetTasksOfRequestForChange(RequestForChange _requestForChange);

        // Load tasks of configuration items within a date range
        IList GetTasksOfConfigurationItemsWithinDateRange(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd);
        
        // GetNextScheduledFSCTask
        Task GetNextScheduledFSCTask(Task _task);

        /// <summary>
        /// Computes availability for one month from the rows in the table; month and year select
        /// the period.
        /// </summary>
        Decimal GetCustomerAvailabilityInPercent(DataTable _dt, int _month, int _year);

        Decimal GetServicePartnerAvailabilityInPercent(DataTable _dt, int _month, int _year);
        
        /// <summary>
        /// Find the tasks of the given case
        /// </summary>
        [Obsolete]
        DataTable FindTasksOfCase(Case _case);

        /// <summary>
        /// Find the tasks of the given change
        /// </summary>
        DataTable FindTasksOfChange(Change _change);

        // FIND TASKS OF CONFIGURATION ITEM IN TIME FRAME
        [Obsolete]
        DataTable FindTasksOfConfigurationItemWithinDateRange(ConfigurationItem _configurationItem, DateTime _startDate, DateTime _endDate);

        /// <summary>
        /// Find the tasks of the given forwardscheduleofchanges
        /// </summary>
        DataTable FindTasksOfForwardScheduleOfChanges(ForwardScheduleOfChanges _forwardScheduleOfChanges);

        /// <summary>
        /// Find the tasks of the given changetemplate
        /// </summary>
        DataTable FindTasksOfChangeTemplate(ChangeTemplate _changeTemplate);

        /// <summary>
        /// Find the tasks of the given requestforchange
        /// </summary>
        DataTable FindTasksOfRequestForChange(RequestForChange _requestForChange);
        
        /// <summary>
        /// Obsolete; filters by configuration ID, month and year with the given sort.
        /// </summary>
        [Obsolete]
        DataTable FindTasksWithFilters(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection);

        /// <summary>
        /// Obsolete; same filters as above, shaped for export.
        /// </summary>
        [Obsolete]
        DataTable FindTasksWithFiltersForExport(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection);

        // CHECK IF TASK OVERLAPS WITH ANOTHER TASK
        bool CheckIfTaskOverlapsWithAnotherTask(Task _task);

        // TASKS BY CONFIGURATION / STATUS / DATERANGE / DISCRIMINATOR
        DataTable FindTasksOfConfigurationItem(string _boId, string _description, int _status, DateTime _startDate, DateTime _endDate, string _discriminator, long _tbConfiguration_ID, string _sortColumn, string _sortDirection);
        // perform search
        DataTable PerformTaskListSearch(ISearch _search);
        /// <summary>
        /// Finds the tasks of a case using search parameters and a sort command.
        /// </summary>
        DataTable FindTasksOfCase40(Case _supportCase, TaskSearchParam searchParam, SortCommand sortCommand);
        /// <summary>
        /// The flags control whether change tasks are included and whether the result is prepared
        /// for display.
        /// </summary>
        DataTable GetMalfunctionReportData(DateTime _startDate, DateTime _endDate, string _orderColumn, string _sortOrder, bool __includeChangeTasks, bool _prepareForDisplay);
        /// <summary>
        /// Loads tasks that are overdue.
        /// </summary>
        IList LoadOverdueTasks();
    }
}
