/*
 * Coordinates saving tasks, task-list searches and monthly availability figures, built on a task
 * DAO, a search engine and several injected managers. SaveTask trims text fields, saves through
 * the DAO, writes history entries for tasks with discriminator "t", and fills in a business id,
 * saving a second time when it does so. The search methods build ISearch objects from named meta
 * filters of TaskMetaSearch and run them through Searcher, and every result is limited to a
 * mandator. The two availability methods share one calculation over a DataTable of downtime rows
 * and differ only in which date columns they read. No collaborator is set in a constructor, so
 * each property must be assigned before the methods that use it run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class TaskManager : CalsaVel.Service.ITaskManager
    {
        #region  Inner vars

        /// <summary>
        /// Each collaborator is set only through the setter properties below and stays null until
        /// its property is assigned.
        /// </summary>
        private ICaseTypeTemplateManager caseTypeTemplateManager;
        private CalsaVel.Data.ITaskDAO taskDAO;
        private IUserContextManager userContextManager;
        private ITaskHistoryManager taskHistoryManager;
        
        /// <summary>
        /// Names of meta filters that are looked up in TaskMetaSearch.MetaFilters and passed to
        /// AddFilter; each must match a filter defined in that meta search.
        /// </summary>
        private  const string FilterMandator = "Mandator";
		private  const string FilterAssignedToMe = "AssignedToMe";
		private  const string FilterCreatedByMe = "CreatedByMe";
		private  const string FilterSupportCase = "SupportCase";
		private  const string FilterServiceCallNotDeleted = "ServiceCallNotDeleted";
		private  const string FilterAddDeletedServiceCalls = "AddDeletedServiceCalls";
        #endregion

        #region  IoC props

        public ICaseTypeTemplateManager CaseTypeTemplateManager
        {
            set { caseTypeTemplateManager = value; }
        }

        public CalsaVel.Data.ITaskDAO TaskDAO
        {
            set { taskDAO = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        /// <summary>
        /// Unlike the other collaborators this one also has a getter, and SaveTask reaches it
        /// through the property rather than the field.
        /// </summary>
        public ITaskHistoryManager TaskHistoryManager
        {
            get { return taskHistoryManager; }
            set { taskHistoryManager = value; }
        }
        #endregion

        /// <summary>
        /// Creates and runs searches; PerformTaskListSearch and FindTasksOfCase40 both execute
        /// their final query through it.
        /// </summary>
        public CalsaVel.Support.Searcher Searcher { get;  set;}

        /// <summary>
        /// Supplies the named meta filters that the search methods fill with parameters and attach
        /// to a search.
        /// </summary>
        public CalsaVel.Support.IMetaSearch TaskMetaSearch { get; set; }

        public void SaveTask(CalsaVel.Domain.Task _newTask)
        {
            CalsaVel.Domain.Task oldTask = new CalsaVel.Domain.Task();
            // isNew is taken before the first Save, so the history branch below still knows
            // whether this call created the task.
            bool isNew = !_newTask.isPersistent();
            // Only tasks with discriminator "t" have their stored copy loaded and get history
            // entries; tasks with other discriminators are saved without history.
            bool isTaskOfTypeTask = _newTask.discriminator.Equals("t");

            if (!isNew)
            {
                    if (isTaskOfTypeTask)
                    {
                        // The stored copy is loaded before Save so
                        // AddHistoryEntriesForExistingTask can compare it with the new values; in
                        // every other case oldTask stays a blank Task that is never passed on.
                        oldTask = this.GetTaskById(_newTask.Id);
                    }
            }

            // Trimming happens only for non-empty text, so null stays null and "  x " is stored as
            // "x".
            if (!string.IsNullOrEmpty(_newTask.comment))
            {
                _newTask.comment = _newTask.comment.Trim();
            }

            if (!string.IsNullOrEmpty(_newTask.Title))
            {
                _newTask.Title = _newTask.Title.Trim();
            }

            if (!string.IsNullOrEmpty(_newTask.description))
            {
                _newTask.description = _newTask.description.Trim();
            }

            this.taskDAO.Save(_newTask);

            if (isTaskOfTypeTask)
            {
                if (isNew)
                {
                    this.TaskHistoryManager.AddHistoryEntriesForNewTask(_newTask);
                }
                else
                {
                    this.TaskHistoryManager.AddHistoryEntriesForExistingTask(_newTask, oldTask);
                }
            }

            // GenerateBoId reads the task's Id, so the business id is filled in after the first
            // save, and the task is saved again to store it; a task that already has a boTaskId is
            // saved only once.
            if (string.IsNullOrEmpty(_newTask.boTaskId))
            {
                _newTask.boTaskId = this.GenerateBoId(_newTask);
                this.taskDAO.Save(_newTask);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply another business-id scheme; the default is the numeric
        /// Id as text, e.g. Id 1234 gives "1234".
        /// </summary>
        public virtual string GenerateBoId(CalsaVel.Domain.Task _task)
        {
            return _task.Id.ToString();
        }

        /// <summary>
        /// Load instance of type Task using it's primary key.
        /// </summary>
        public Task GetTaskById(long _id)
        {
            return taskDAO.LoadById(_id);
        }

        /// <summary>
        /// Load all tasks of type List for the given arguments
        /// </summary>
        public List<Task> GetTasksByTaskHeaderId(long _taskHeaderId)
        {
            List<Task> _retVal = this.taskDAO.LoadTasksByTaskHeaderId(_taskHeaderId);
            return _retVal;
        }

        public System.Collections.IList GetTasksOfRequestForChange(RequestForChange _requestForChange)
        {
            return taskDAO.LoadTasksOfRequestForChange(_requestForChange);
        }

        public System.Collections.IList GetTasksOfChange(Change _change)
        {
            return taskDAO.LoadTasksOfChange(_change);
        }

        public System.Collections.IList GetTasksOfConfigurationItemsWithinDateRange(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd)
        {
            return taskDAO.GetTasksOfConfigurationItemsWithinDateRange(_configurationItems, _dateStart, _dateEnd);
        }

        /// <summary>
        /// Deletes the specified persistent instance. 
        /// </summary>
        public void DeleteTask(Task _task)
        {
            taskDAO.Delete(_task);
        }

        public IList GetTasksOfChangeTemplate(CalsaVel.Domain.ChangeTemplate _changeTemplate)
        {
            return taskDAO.LoadTasksOfChangeTemplate(_changeTemplate);
        }

        public Task GetNextScheduledFSCTask(Task _task)
        {
            return taskDAO.LoadNextFSCTaskByStatus(_task, 0);
        }

        /// <summary>
        /// Marked obsolete with error set to false, so callers still compile and only get a
        /// warning.
        /// </summary>
        [Obsolete("This method has been replaced by PerformTasklistSearch().", false)]
        public DataTable FindTasksWithFilters(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection)
        {
            return this.taskDAO.FindTasksWithFilters(_tbConfiguration_ID, _month, _year, _sortColumn, _sortDirection);
        }

        [Obsolete("This method has been replaced by PerformTasklistSearch().", false)]
        public DataTable FindTasksWithFiltersForExport(long _tbConfiguration_ID, int _month, int _year, string _sortColumn, string _sortDirection)
        {
            DataTable _retVal = taskDAO.FindTasksWithFiltersForExport(_tbConfiguration_ID, _month, _year, _sortColumn, _sortDirection);
            // The export variant also gets one bool column per case type template, added by
            // AddProblemTypesToTasks.
            return AddProblemTypesToTasks(_retVal);
        }

        /// <summary>
        /// Adds one bool column per case type template of the current user's locale, named by its
        /// boCaseTypeTemplateId and defaulting to false, then sets to true the columns whose
        /// templates belong to each row's support case. With templates A and B, a row whose case
        /// has only B ends with A=false and B=true.
        /// </summary>
        private DataTable AddProblemTypesToTasks(DataTable _retVal)
        {
            // An empty table is returned unchanged: no template columns are added and no lookups
            // are made.
            if (_retVal.Rows.Count > 0)
            {
                DataTable dtCaseTypeTemplatesMatching = caseTypeTemplateManager.FindCaseTypeTemplatesWithDescriptionsByLocale(userContextManager.CurrentUser.locale);

                for (int i = 0; i < dtCaseTypeTemplatesMatching.Rows.Count; i++)
                {
                    DataColumn dcAdditionalColumn = new DataColumn(Convert.ToString(dtCaseTypeTemplatesMatching.Rows[i]["boCaseTypeTemplateId"]), typeof(bool));
                    dcAdditionalColumn.DefaultValue = false;
                    _retVal.Columns.Add(dcAdditionalColumn);
                }

                for (int i = 0; i < _retVal.Rows.Count; i++)
                {
                    // One lookup per row, keyed by tbSupportCase_ID; each returned boCaseTypeId
                    // must name one of the columns added above, because the DataRow string indexer
                    // throws for an unknown column name.
                    DataTable dtCaseTypeTemplatesBoIdsMatching = caseTypeTemplateManager.FindCaseTypeTemplateBoIdsByCaseId(Convert.ToInt64(_retVal.Rows[i]["tbSupportCase_ID"]));

                    if (dtCaseTypeTemplatesBoIdsMatching.Rows.Count > 0)
                    {
                        for (int j = 0; j < dtCaseTypeTemplatesBoIdsMatching.Rows.Count; j++)
                        {
                            _retVal.Rows[i][Convert.ToString(dtCaseTypeTemplatesBoIdsMatching.Rows[j]["boCaseTypeId"])] = true;
                        }
                    }
                }
            }
            return _retVal;
        }

        /// <summary>
        /// Returns availability for one month as a percentage. Downtime from "w" rows is taken off
        /// the month to form the base, and downtime from "a" rows is the part of that base that is
        /// lost.
        /// </summary>
        public decimal GetCustomerAvailabilityInPercent(DataTable _dt, int _month, int _year)
        {
            DateTime dtStart;
            DateTime dtEnd;
            // The window runs from the first of the month at 00:00:00 to the last day at 23:59:59
            // plus 59 ms. AddMonths(1).AddDays(-1) finds the last day for any month length, and a
            // _month outside 1 to 12 makes the DateTime constructor throw.
            DateTime dtCalculationStart = new DateTime(_year, _month, 1, 0, 0, 0, 0);
            DateTime dtCalculationEnd = new DateTime(_year, _month, 1, 23, 59, 59, 59).AddMonths(1).AddDays(-1);
            long lMonthTicks;
            long lDowntimeTicksAll = 0;
            long lDowntimeTicksExcludingWeekends = 0;

            for (int rowNumber = 0; rowNumber < _dt.Rows.Count; rowNumber++)
            {
                // A row counts only if includeInDownTimeCalculations is true, status is 4 and both
                // date columns are neither DBNull nor DateTime.MinValue. Equals compares boxed
                // values, so status must hold an Int32 4; a 4 stored as another numeric type does
                // not match.
                if ((_dt.Rows[rowNumber]["includeInDownTimeCalculations"].Equals(true))
                    && (_dt.Rows[rowNumber]["status"].Equals(4))
                        && (!_dt.Rows[rowNumber]["dateStart2"].Equals(DBNull.Value) && !_dt.Rows[rowNumber]["dateStart2"].Equals(DateTime.MinValue))
                        && (!_dt.Rows[rowNumber]["dateEnd2"].Equals(DBNull.Value) && !_dt.Rows[rowNumber]["dateEnd2"].Equals(DateTime.MinValue)))
                {
                    dtStart = Convert.ToDateTime(_dt.Rows[rowNumber]["dateStart2"]);
                    dtEnd = Convert.ToDateTime(_dt.Rows[rowNumber]["dateEnd2"]);

                    // Each interval is clipped to the window: a start before the window counts
                    // from dtCalculationStart, and an end at or after dtCalculationEnd counts only
                    // up to it.
                    if (_dt.Rows[rowNumber]["discriminator"].Equals("a"))
                    {
                        if (dtStart < dtCalculationStart)
                            if (dtEnd < dtCalculationEnd)
                                lDowntimeTicksAll += dtEnd.Ticks - dtCalculationStart.Ticks;
                            else
                                lDowntimeTicksAll += dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
                        else
                            if (dtEnd < dtCalculationEnd)
                                lDowntimeTicksAll += dtEnd.Ticks - dtStart.Ticks;
                            else
                                lDowntimeTicksAll += dtCalculationEnd.Ticks - dtStart.Ticks;
                    }

                    // Rows with discriminator "w" are clipped the same way but are added to the
                    // ticks taken off the base; rows with any other discriminator are ignored.
                    if (_dt.Rows[rowNumber]["discriminator"].Equals("w"))
                    {
                        if (dtStart < dtCalculationStart)
                            if (dtEnd < dtCalculationEnd)
                            {
                                lDowntimeTicksExcludingWeekends += dtEnd.Ticks - dtCalculationStart.Ticks;
                            }
                            else
                            {
                                lDowntimeTicksExcludingWeekends += dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
                            }
                        else
                            if (dtEnd < dtCalculationEnd)
                            {
                                lDowntimeTicksExcludingWeekends += dtEnd.Ticks - dtStart.Ticks;
                            }
                            else
                            {
                                lDowntimeTicksExcludingWeekends += dtCalculationEnd.Ticks - dtStart.Ticks;
                            }

                    }
                }
            }

            lMonthTicks = dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
            lMonthTicks = lMonthTicks - lDowntimeTicksExcludingWeekends;
            // Example for a 30-day month with 6 h of "w" and 3 h of "a" downtime: the base is
            // about 720 h − 6 h = 714 h, and the result is (714 − 3) / 714 × 100 ≈ 99.58. If "w"
            // downtime fills the whole window the base is zero and the decimal division throws
            // DivideByZeroException.
            decimal percentage = (Convert.ToDecimal(lMonthTicks - lDowntimeTicksAll) / lMonthTicks) * 100;
            return percentage;
        }

        /// <summary>
        /// Uses the same calculation as GetCustomerAvailabilityInPercent but reads dateStart3 and
        /// dateEnd3; a change made to one method's calculation is not carried over to the other.
        /// </summary>
        public decimal GetServicePartnerAvailabilityInPercent(DataTable _dt, int _month, int _year)
        {
            DateTime dtStart;
            DateTime dtEnd;
            DateTime dtCalculationStart = new DateTime(_year, _month, 1, 0, 0, 0, 0);
            DateTime dtCalculationEnd = new DateTime(_year, _month, 1, 23, 59, 59, 59).AddMonths(1).AddDays(-1);
            long lMonthTicks;
            long lDowntimeTicksAll = 0;
            long lDowntimeTicksExcludingWeekends = 0;

            for (int rowNumber = 0; rowNumber < _dt.Rows.Count; rowNumber++)
            {
                if ((_dt.Rows[rowNumber]["includeInDownTimeCalculations"].Equals(true))
                    && (_dt.Rows[rowNumber]["status"].Equals(4))
                    && (!_dt.Rows[rowNumber]["dateStart3"].Equals(DBNull.Value) && !_dt.Rows[rowNumber]["dateStart3"].Equals(DateTime.MinValue))
                     && (!_dt.Rows[rowNumber]["dateEnd3"].Equals(DBNull.Value) && !_dt.Rows[rowNumber]["dateEnd3"].Equals(DateTime.MinValue)))
                {
                    dtStart = Convert.ToDateTime(_dt.Rows[rowNumber]["dateStart3"]);
                    dtEnd = Convert.ToDateTime(_dt.Rows[rowNumber]["dateEnd3"]);

                    if (_dt.Rows[rowNumber]["discriminator"].Equals("a"))
                    {
                        if (dtStart < dtCalculationStart)
                            if (dtEnd < dtCalculationEnd)
                                lDowntimeTicksAll += dtEnd.Ticks - dtCalculationStart.Ticks;
                            else
                                lDowntimeTicksAll += dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
                        else
                            if (dtEnd < dtCalculationEnd)
                                lDowntimeTicksAll += dtEnd.Ticks - dtStart.Ticks;
                            else
                                lDowntimeTicksAll += dtCalculationEnd.Ticks - dtStart.Ticks;
                    }

                    if (_dt.Rows[rowNumber]["discriminator"].Equals("w"))
                    {
                        if (dtStart < dtCalculationStart)
                            if (dtEnd < dtCalculationEnd)
                            {
                                lDowntimeTicksExcludingWeekends += dtEnd.Ticks - dtCalculationStart.Ticks;
                            }
                            else
                            {
                                lDowntimeTicksExcludingWeekends += dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
                            }
                        else
                            if (dtEnd < dtCalculationEnd)
                            {
                                lDowntimeTicksExcludingWeekends += dtEnd.Ticks - dtStart.Ticks;
                            }
                            else
                            {
                                lDowntimeTicksExcludingWeekends += dtCalculationEnd.Ticks - dtStart.Ticks;
                            }

                    }
                }
            }

            lMonthTicks = dtCalculationEnd.Ticks - dtCalculationStart.Ticks;
            lMonthTicks = lMonthTicks - lDowntimeTicksExcludingWeekends;
            decimal percentage = (Convert.ToDecimal(lMonthTicks - lDowntimeTicksAll) / lMonthTicks) * 100;
            return percentage;
        }

        [Obsolete("This method has been replaced by PerformTasklistSearch().", false)]
        public DataTable FindTasksOfCase(Case _case)
        {
            return this.taskDAO.FindTasksOfCase(_case); ;
        }

        public DataTable FindTasksOfChange(Change _change)
        {
            return this.taskDAO.FindTasksOfChange(_change); ;
        }

        [Obsolete("This method has been replaced by PerformTasklistSearch().", false)]
        public DataTable FindTasksOfConfigurationItemWithinDateRange(ConfigurationItem _configurationItem, DateTime _startDate, DateTime _endDate)
        {
            return this.taskDAO.FindTasksOfConfigurationItemWithinDateRange(_configurationItem, _startDate,_endDate); ;
        }

        public DataTable FindTasksOfForwardScheduleOfChanges(ForwardScheduleOfChanges _forwardScheduleOfChanges)
        {
            return this.taskDAO.FindTasksOfForwardScheduleOfChanges(_forwardScheduleOfChanges);
        }

        public DataTable FindTasksOfChangeTemplate(ChangeTemplate _changeTemplate)
        {
            return this.taskDAO.FindTasksOfChangeTemplate(_changeTemplate);
        }

        public DataTable FindTasksOfRequestForChange(RequestForChange _requestForChange)
        {
            return this.taskDAO.FindTasksOfRequestForChange(_requestForChange);
        }

        public bool CheckIfTaskOverlapsWithAnotherTask(Task _task)
        {
            // True for any count other than zero returned by the DAO's overlap query.
            return taskDAO.GetNumberTasksOverlappingWithCurrentTask(_task) != 0;
        }

        public DataTable GetMalfunctionReportData(DateTime _startDate, DateTime _endDate, string _orderColumn, string _sortOrder,
            bool _includeChangeTasks, bool _prepareForDisplay)
        {
            // The report is limited to the mandator of the current user's current role; the caller
            // cannot pass a mandator in.
            long mandatorId = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable dt = taskDAO.LoadMalfunctionReportData(_startDate, _endDate, _orderColumn, _sortOrder, _includeChangeTasks, _prepareForDisplay, mandatorId);
            return dt;
        }

        public DataTable FindTasksOfConfigurationItem(string _boId, string _description, int _status, DateTime _startDate, DateTime _endDate,
            string _discriminator, long _tbConfiguration_ID, string _sortColumn, string _sortDirection)
        {

            return taskDAO.FindTasksOfConfigurationItem(_boId, _description, _status, _startDate, _endDate,
                _discriminator, _tbConfiguration_ID, _sortColumn, _sortDirection);

        }

        /// <summary>
        /// Clears the caller's search, adds the default filters again and runs it, so calling this
        /// twice with the same ISearch does not pile up the defaults.
        /// </summary>
        public DataTable PerformTaskListSearch(ISearch _search)
		{
		    _search.ClearFilters();

            bool addDeletedServiceCalls = false;
            // Deleted service calls stay in the result when any child search has an enabled
            // AddDeletedServiceCalls filter; one such child is enough.
            foreach (ISearch search in _search.ChildSearches)
            {
                if (search.Filters.ContainsName(FilterAddDeletedServiceCalls) &&
                    search.Filters.GetFilter(FilterAddDeletedServiceCalls).Enabled)
                {
                    addDeletedServiceCalls = true;
                }   
            }
            this.AddTaskSearchDefaultFilters(_search, addDeletedServiceCalls);
		    return this.Searcher.Execute(_search);
		}

        /// <summary>
        /// The mandator filter for the current role is always added; the not-deleted filter is left
        /// out only when deleted service calls were requested.
        /// </summary>
        private void AddTaskSearchDefaultFilters(ISearch _search, bool _addDeletedServiceCalls)
        {
            IMetaFilter _mf = this.TaskMetaSearch.MetaFilters[FilterMandator];
            FilterParameterCollection _fpc = _mf.CreateBlankParameters();
            _fpc["MandatorID"].Value = (int)this.userContextManager.CurrentUser.currentRole.mandator.Id;
            _search.AddFilter(FilterMandator, _fpc);

            if(!_addDeletedServiceCalls)
                _search.AddFilter(FilterServiceCallNotDeleted, this.TaskMetaSearch);
            
            System.Security.Principal.IPrincipal principal = this.userContextManager.CurrentPrincipal;
            // Holders of TaskList.Display.All get no per-user filter. Otherwise Created and
            // Assigned each add their own filter, and a user with both roles gets both. A user
            // with none of the three roles is limited only by mandator and, unless they were
            // requested, by deleted service calls.
            if (!principal.IsInRole("TaskList.Display.All"))
            {
                if (principal.IsInRole("TaskList.Display.Created"))
                {
                   _mf = this.TaskMetaSearch.MetaFilters[FilterCreatedByMe];
					_fpc = _mf.CreateBlankParameters();
					_fpc[FilterCreatedByMe].Value = (int)this.userContextManager.CurrentUser.Id;
					_search.AddFilter(FilterCreatedByMe, _fpc);
                }
                if (principal.IsInRole("TaskList.Display.Assigned"))
                {
					_mf = this.TaskMetaSearch.MetaFilters[FilterAssignedToMe];
					_fpc = _mf.CreateBlankParameters();
					_fpc[FilterAssignedToMe].Value = (int)this.userContextManager.CurrentUser.Id;
					_search.AddFilter(FilterAssignedToMe, _fpc);
                }
            }
        }
        /// <summary>
        /// Method that uses meta search
        /// </summary>
        public DataTable FindTasksOfCase40(Case _supportCase, CalsaVel.Support.TaskSearchParam _searchParam, SortCommand _sortCommand)
		{
			// Uses a search created for this call, so filters and sort commands of other calls do
			// not carry over.
			ISearch caseSearch = this.Searcher.CreateSearch(this.TaskMetaSearch);

			// Here the mandator comes from _searchParam rather than from the current user, so the
			// caller decides the scope.
			IMetaFilter mf = this.TaskMetaSearch.MetaFilters[FilterMandator];
			FilterParameterCollection fpc = mf.CreateBlankParameters();
			fpc["MandatorID"].Value = (int)_searchParam.MandatorId;
			caseSearch.AddFilter(FilterMandator,fpc);

			mf = this.TaskMetaSearch.MetaFilters[FilterSupportCase];
			fpc = mf.CreateBlankParameters();
			fpc["SupportCaseId"].Value = (int)_supportCase.Id;
			caseSearch.AddFilter(FilterSupportCase,fpc);

			// The not-deleted filter is always added here with blank parameters; this method
			// offers no way to include deleted service calls.
			mf = this.TaskMetaSearch.MetaFilters[FilterServiceCallNotDeleted];
			fpc = mf.CreateBlankParameters();
			caseSearch.AddFilter(FilterServiceCallNotDeleted,fpc);

			// The assigned and created-by filters are added only when the nullable ids have a
			// value; when both are null, the result covers every task of the case within the
			// mandator.
			if(_searchParam.AssignedUserId != null)
			{
				mf = this.TaskMetaSearch.MetaFilters[FilterAssignedToMe];
				fpc = mf.CreateBlankParameters();
				fpc[FilterAssignedToMe].Value = (int)_searchParam.AssignedUserId.Value;
				caseSearch.AddFilter(FilterAssignedToMe,fpc);
			}

			if(_searchParam.CreatedByUserId != null)
			{

				mf = this.TaskMetaSearch.MetaFilters[FilterCreatedByMe];
				fpc = mf.CreateBlankParameters();
				fpc[FilterCreatedByMe].Value = (int)_searchParam.CreatedByUserId.Value;
				caseSearch.AddFilter(FilterCreatedByMe,fpc);
			}

			// A sort command added here applies only to the search of this call.
			if(_sortCommand != null)
			{
				caseSearch.AddSortCommand(_sortCommand);
			}

			return this.Searcher.Execute(caseSearch);
		}

        #region  Overdue tasks
        /// <summary>
        /// Delegates entirely to the DAO, which decides which tasks count as overdue.
        /// </summary>
        public IList LoadOverdueTasks()
        {
            return this.taskDAO.LoadOverdueTasks();
        }
        #endregion
    }
}
