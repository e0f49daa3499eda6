/*
 * Coordinates saving and deleting tasks together with the records they belong to. SaveTask picks a
 * branch by the runtime type of the attached business object: it sets the task type and links new
 * tasks to their owner. For cases and forward schedules of changes it also writes history entries
 * and creates task headers, service calls, configuration item updates and notifications.
 * UpdateTicket applies status and comment values given as strings, and DeleteTask either removes a
 * task with its relations or marks it deleted. Methods marked Transaction run inside a Spring
 * transaction, so an exception in them rolls back their writes.
 */
using System;
using CalsaVel.Domain;
using PersistenceSupport = CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
  public class TaskWorkflowManager : ITaskWorkflowManager
  {
    #region Private Members
    private static readonly ILog log = LogManager.GetLogger(typeof(TaskWorkflowManager));
    private CalsaVel.Service.ICaseAndTaskRelationManager caseAndTaskRelationManager = null;
    private CalsaVel.Service.ICaseWorkflowManager caseWorkflowManager = null;
    private CalsaVel.Service.IChangeAndTaskRelationManager changeAndTaskRelationManager = null;
    private CalsaVel.Service.IChangeTemplateAndTaskRelationManager changeTemplateAndTaskRelationManager = null;
    private CalsaVel.Service.ICommunicationManager communicationManager = null;
    private CalsaVel.Service.IConfigurationItemManager configurationItemManager = null;
    private CalsaVel.Service.IConfigurationItemHistoryManager configurationItemHistoryManager = null;
    private CalsaVel.Service.IForwardScheduleOfChangesAndTaskRelationManager forwardScheduleOfChangesAndTaskRelationManager = null;
    private CalsaVel.Service.IForwardScheduleOfChangesHistoryEntryManager forwardScheduleOfChangesHistoryEntryManager = null;
    private CalsaVel.Service.IForwardScheduleOfChangesManager forwardScheduleOfChangesManager = null;
    private CalsaVel.Service.IRequestForChangeAndTaskRelationManager requestForChangeAndTaskRelationManager = null;
    private CalsaVel.Service.IServiceCallWorkflowManager serviceCallWorkflowManager = null;
    private CalsaVel.Service.ITaskManager taskManager = null;
    private CalsaVel.Service.ITaskHeaderManager taskHeaderManager = null;
    private CalsaVel.Service.ICaseHistoryEntryManager caseHistoryEntryManager = null;
    #endregion Private Members

    #region Public Setters
    public ICaseAndTaskRelationManager CaseAndTaskRelationManager { set { caseAndTaskRelationManager = value; } }
    public ICaseWorkflowManager CaseWorkflowManager { set { caseWorkflowManager = value; } }
    public IChangeTemplateAndTaskRelationManager ChangeTemplateAndTaskRelationManager { set { changeTemplateAndTaskRelationManager = value; } }
    public IChangeAndTaskRelationManager ChangeAndTaskRelationManager { set { changeAndTaskRelationManager = value; } }
    public ICommunicationManager CommunicationManager { set { communicationManager = value; } }
    public IConfigurationItemManager ConfigurationItemManager { set { configurationItemManager = value; } }
    public IConfigurationItemHistoryManager ConfigurationItemHistoryManager { set { configurationItemHistoryManager = value; } }
    public IForwardScheduleOfChangesAndTaskRelationManager ForwardScheduleOfChangesAndTaskRelationManager { set { forwardScheduleOfChangesAndTaskRelationManager = value; } }
    public IForwardScheduleOfChangesHistoryEntryManager ForwardScheduleOfChangesHistoryEntryManager { set { forwardScheduleOfChangesHistoryEntryManager = value; } }
    public IForwardScheduleOfChangesManager ForwardScheduleOfChangesManager { set { forwardScheduleOfChangesManager = value; } }
    public IRequestForChangeAndTaskRelationManager RequestForChangeAndTaskRelationManager { set { requestForChangeAndTaskRelationManager = value; } }
    public IServiceCallWorkflowManager ServiceCallWorkflowManager { set { serviceCallWorkflowManager = value; } }
    public ITaskManager TaskManager { set { taskManager = value; } }
    public ITaskHeaderManager TaskHeaderManager { set { taskHeaderManager = value; } }
    public ICaseHistoryEntryManager CaseHistoryEntryManager { set { caseHistoryEntryManager = value; } }
    #endregion Public Setters

    #region ITaskWorkflowManager Members

    #region Public Methods

    [Transaction]
    public virtual void SaveTask(Task _task, PersistenceSupport.Persistent _businessObject)
    {
      // A new task is compared with a fresh Task, so every comparison below for a new task is made
      // against default values.
      Boolean isNewTask = true;
      Task prevTask = new Task();

      if (_task.isPersistent())
      {
        isNewTask = false;
        prevTask = taskManager.GetTaskById(_task.Id);
      }

      // A status of -1 means unset and becomes scheduled before any branch runs, so the status
      // checks below see scheduled.
      if (_task.status == -1) _task.status = (int)TaskStatus.scheduled;

      // Problem is tested before Case, so a problem takes this branch. Its tasks become
      // user-defined, no case history entries are written, and only a new task gets a case
      // relation.
      if (_businessObject is Problem)
      {
        _task.discriminator = TaskType.UserDefined;
        taskManager.SaveTask(_task);
        if (isNewTask)
          caseAndTaskRelationManager.AddCaseAndTaskRelation(_businessObject as Case, _task);
      }
      else if (_businessObject is Case)
      {
        Case theCase = (Case)_businessObject;
        // For a new task, the technician entry is written even when no user is set.
        if (isNewTask || IsUserChanged(_task.user, prevTask.user))
        {
          caseHistoryEntryManager.CreateCaseHistoryEntryOnTaskTechnicianChanged(_task, theCase);
        }
        // A difference in any of the three start dates or three end dates produces one date
        // history entry, not one per date.
        if (_task.dateEnd != prevTask.dateEnd || _task.dateEnd2 != prevTask.dateEnd2 || _task.dateEnd3 != prevTask.dateEnd3 || _task.dateStart != prevTask.dateStart || _task.dateStart2 != prevTask.dateStart2 || _task.dateStart3 != prevTask.dateStart3)
        {
          caseHistoryEntryManager.CreateCaseHistoryEntryOnTaskDateChanged(_task, theCase);
        }
        if (_task.status != prevTask.status)
        {
          caseHistoryEntryManager.CreateCaseHistoryEntryOnTaskStatusChanged(_task, theCase);
        }
        TaskHeader taskheader = theCase.TaskHeader;

        // A case without a task header gets a newly saved header and is saved again. A
        // notification failure in SaveCase is swallowed so the task is still saved.
        if (theCase.TaskHeader == null)
        {
          taskheader = new TaskHeader();
          taskHeaderManager.Save(taskheader);
          theCase.TaskHeader = taskheader;
          try
          {
            caseWorkflowManager.SaveCase(theCase);
          }
          catch (SendNotificationException) { }
        }
        _task.TaskHeader = taskheader;
        taskManager.SaveTask(_task);
        // Only new tasks of type Malfunction create a service call, and only after the task has
        // been saved.
        if (isNewTask && _task.discriminator == TaskType.Malfunction)
        {
          serviceCallWorkflowManager.CreateServiceCall(_task, theCase);
        }
      }
      else if (_businessObject is ChangeTemplate)
      {
        _task.discriminator = TaskType.ChangeManagement;
        taskManager.SaveTask(_task);
        if (isNewTask)
          changeTemplateAndTaskRelationManager.AddChangeTemplateAndTaskRelation(_businessObject as ChangeTemplate, _task);
      }
      else if (_businessObject is RequestForChange)
      {
        _task.discriminator = TaskType.ChangeManagement;
        taskManager.SaveTask(_task);
        if (isNewTask)
          requestForChangeAndTaskRelationManager.AddRequestForChangeAndTaskRelation(_businessObject as RequestForChange, _task);
      }
      else if (_businessObject is Change)
      {
        _task.discriminator = TaskType.ChangeManagement;
        taskManager.SaveTask(_task);
        if (isNewTask)
          changeAndTaskRelationManager.AddChangeAndTaskRelation(_businessObject as Change, _task);
      }
      else if (_businessObject is ForwardScheduleOfChanges)
      {
        _task.discriminator = TaskType.ChangeManagement;
        taskManager.SaveTask(_task);

        // Follow-up work runs only on a status change; for a new task, that means any status other
        // than the fresh Task's default.
        if (prevTask.status != _task.status)
        {
          if (_task.status == (int)TaskStatus.complete || _task.status == (int)TaskStatus.cancelled)
          {
            forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnTaskStatusChange(_businessObject as ForwardScheduleOfChanges, _task);

            if (_task.status == (int)TaskStatus.complete)
            {
              // Completing a task marks its configuration item CHANGED and counts the change, so
              // numberChanges 3 becomes 4, before a history entry records the completion. A
              // cancelled task gets the schedule history entry but leaves the item unchanged.
              _task.configurationItem.status = (int)ConfigurationItemStatus.CHANGED;
              _task.configurationItem.numberChanges = _task.configurationItem.numberChanges + 1;
              configurationItemManager.SaveConfigurationItem(_task.configurationItem);
              configurationItemHistoryManager.CreateHistoryEntryOnTaskCompletion(_task);
            }
            Task nextTask = null;
            try
            {
              // A result-size error from the lookup is swallowed and leaves nextTask null, so the
              // task is treated as the last one in the schedule.
              nextTask = taskManager.GetNextScheduledFSCTask(_task);
            }
            catch (Spring.Dao.IncorrectResultSizeDataAccessException) { }
            try
            {
              if (nextTask == null)
              {
                // Notification failures are only logged, so they do not undo the task and
                // configuration item saves above.
                communicationManager.SendNotificationToResponsibleAboutLastFscTaskProcessed(_businessObject as ForwardScheduleOfChanges);
              }
              else
              {
                communicationManager.SendNotificationToResponsibleUsersAboutFscTaskStatusChange(_task, nextTask, _businessObject as ForwardScheduleOfChanges);
              }
            }
            catch (SendNotificationException ex) { log.Error("SendNotification failed during SaveTask", ex); }
          }
          else if (_task.status == (int)TaskStatus.deleted)
          {
            // A deleted task only raises the item's change count and writes no history entry or
            // notification. Any other status change does nothing here.
            _task.configurationItem.numberChanges = _task.configurationItem.numberChanges + 1;
            configurationItemManager.SaveConfigurationItem(_task.configurationItem);
          }
          // dont inform the user
        }
      }
      else if ((_businessObject is ConfigurationItem) || (_businessObject == null))
      {
        // Tasks for a configuration item, or with no business object, are saved as they are and
        // keep their discriminator.
        taskManager.SaveTask(_task);
      }
      else
      {
        // Nothing has been written yet on this path, so nothing is stored for an unsupported type.
        throw new Exception("An unsupported business object was provided to TaskWorkflowManager.SaveTask method! Unable to save, rolling back.");
      }
    }

    /// <summary>
    /// Removes the task's relations to cases, changes, change templates, forward schedules of
    /// changes and requests for change, then deletes the task itself, all in one transaction.
    /// </summary>
    [Transaction]
    public void DeleteTaskAndRelations(Task _task)
    {
      caseAndTaskRelationManager.DeleteAllCaseAndTaskRelations(_task);
      changeAndTaskRelationManager.DeleteAllChangeAndTaskRelations(_task);
      changeTemplateAndTaskRelationManager.DeleteAllChangeTemplateAndTaskRelations(_task);
      forwardScheduleOfChangesAndTaskRelationManager.DeleteAllForwardScheduleOfChangesAndTaskRelations(_task);
      requestForChangeAndTaskRelationManager.DeleteAllRequestForChangeAndTaskRelations(_task);

      taskManager.DeleteTask(_task);
    }

    /// <summary>
    /// Returns an empty string on success, or an error message when Reference_Key is not a number
    /// or loading the task fails; in that case the task is left unchanged. A SY_Last_Modified_Date
    /// that cannot be parsed is not caught and the exception propagates. The log parameter is used
    /// here instead of the class's static logger.
    /// </summary>
    [Transaction]
    public string UpdateTicket(string Reference_Key, string TK_Case_ID, string TH_Action_Log, string TK_Status, string RI_Flag_Notification, string G_Priority, string SY_Last_Modified_Date, ILog log)
    {
      string error = string.Empty;
      Task foundTask = null;
      try
      {
        foundTask = taskManager.GetTaskById(Convert.ToInt64(Reference_Key));
      }
      catch (Exception ex)
      {
        error = "Error loading Task with Reference_Key + '" + Reference_Key + "'";
        log.Error(error, ex);
      }

      if ((foundTask != null) && error.Equals(string.Empty))
      {
        // The previous comment is kept for the change check below. The final save goes straight to
        // taskManager, so SaveTask's schedule branch, with its configuration item updates and
        // notifications, does not run here even when the status becomes complete.
        string currentAction_Log = foundTask.comment;
        string new_Action_Log = TH_Action_Log.Trim();
        // The comment is cut to 255 characters and trimmed again, as SaveTask stores it.
        if (new_Action_Log.Length > 255)
        {
          // For example, a 300-character log keeps its first 255 characters and then loses any
          // trailing spaces.
          new_Action_Log = new_Action_Log.Substring(0, 255).Trim();
        }
        foundTask.comment = new_Action_Log;

        DateTime lastModified = Convert.ToDateTime(SY_Last_Modified_Date);

        string extStatus = TK_Status.Trim();
        // The raw external status is always stored, including values not mapped below, which leave
        // the task status as it was.
        foundTask.externalLastStatus = extStatus;
        if (extStatus.Equals("Assigned") || extStatus.Equals("Pending") || extStatus.Equals("Work In Progress"))
        {
          foundTask.status = (int)TaskStatus.inProgress;
          if (extStatus.Equals("Work In Progress"))
          {
            // The start date is set only the first time work starts, whereas dateEnd2 below is
            // overwritten on every Resolved update.
            if (foundTask.dateStart2.Equals(DateTime.MinValue))
            {
              foundTask.dateStart2 = lastModified;
            }
          }
        }
        else if (extStatus.Equals("Resolved"))
        {
          foundTask.status = (int)TaskStatus.complete;
          foundTask.dateEnd2 = lastModified;
        }

        // The comparison uses the log as it is stored. A null current comment never creates a
        // history entry.
        if (currentAction_Log != null && !currentAction_Log.Equals(new_Action_Log))
        {
          try
          {
            ForwardScheduleOfChanges fsc = forwardScheduleOfChangesAndTaskRelationManager.GetForwardScheduleOfChangesByTask(foundTask);
            // The history entry receives the full, untrimmed TH_Action_Log, while the task stores
            // the shortened text.
            forwardScheduleOfChangesHistoryEntryManager.CreateForwardScheduleOfChangesHistoryEntryOnTaskCommentUpdated(foundTask, fsc, TH_Action_Log);
          }
          catch (Spring.Dao.IncorrectResultSizeDataAccessException ex)
          {
            // A missing or ambiguous schedule only skips the history entry; the task is still
            // saved.
            log.Error("No or more then one FSC found for task with ID: " + foundTask.Id + ". Cannot write history entry.", ex);
          }
        }
        // save the task as last
        taskManager.SaveTask(foundTask);
      }

      return error;
    }

    public void SaveTask(Task task)
    {
      // Only updates tasks that are already stored and have a stored task header; anything else
      // throws. Unlike the other SaveTask overload, it writes no history entries and has no
      // Transaction attribute.
      if (!task.isPersistent() || (task.TaskHeader == null || (task.TaskHeader != null && !task.TaskHeader.isPersistent())))
        throw new Exception("Unable to save task");
      this.taskManager.SaveTask(task);
    }
    /// <summary>
    /// A user being set or cleared counts as a change.
    /// </summary>
    private Boolean IsUserChanged(PersistenceSupport.Persistent user, PersistenceSupport.Persistent oldUser)
    {
      if (user == null && oldUser == null)
        return false;
      // Users are compared by Id, so two objects for the same stored user count as unchanged.
      if (user == null || oldUser == null || user.Id != oldUser.Id)
        return true;
      return false;
    }



    [Transaction]
    public void DeleteTask(Task task)
    {
      // Stand-by tasks are removed together with their relations. Any other task is kept with
      // status deleted and saved through taskManager directly, so SaveTask's schedule handling
      // does not run, and a history entry is added for its configuration item.
      if (task.discriminator == TaskType.StandBy)
      {
        this.DeleteTaskAndRelations(task);
      }
      else
      {
        task.status = (int)TaskStatus.deleted;
        taskManager.SaveTask(task);

        configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnTaskDeleted(task.configurationItem);
      }
    }
    #endregion Public Methods

    #endregion ITaskWorkflowManager Members
  }
}
