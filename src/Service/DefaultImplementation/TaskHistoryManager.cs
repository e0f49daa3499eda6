/*
 * Records task changes as history entries, one per changed field, each tagged with a field key
 * such as "Task.StatusChanged". CreateTaskHistoryEntry builds every entry with the current user,
 * an optional substitute user, the UTC time and the task, and SaveTaskHistoryEntry stores it
 * through the DAO. AddHistoryEntriesForNewTask writes a creation entry plus entries for each field
 * already set. AddHistoryEntriesForExistingTask compares the task with its previous state and
 * writes entries only for fields that differ. Subclasses reuse the two protected virtual helpers
 * for their own entry kinds.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;
using CalsaVel.Support.Collection;
using CalsaVel.Service;
using CalsaVel.Data;
using log4net;
using System.Data;
using CalsaVel;


namespace CalsaVel.Service.DefaultImplementation
{

    public class TaskHistoryManager : ITaskHistoryManager
    {
        private ITaskHistoryEntryDAO taskHistoryEntryDAO;
        private IUserContextManager userContextManager;

        public ITaskHistoryEntryDAO TaskHistoryEntryDAO
        {
            set
            {
                taskHistoryEntryDAO = value;
            }

            get
            {
                return taskHistoryEntryDAO;
            }
        }


        public IUserContextManager UserContextManager
        {
            set
            {
                userContextManager = value;
            }

            get
            {
                return userContextManager;
            }
        }


        public void CreateHistoryEntryOnTaskCreated(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            taskHistoryEntry.Field = "Task.Created";
            SaveTaskHistoryEntry(taskHistoryEntry);
        }


        public void CreateHistoryEntryOnEstimatedStartChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            DateTime dateTime = _task.dateStart;
            taskHistoryEntry.Field = "Task.EstimatedStartChanged";
            // Ticks keep the exact value in ChangeText, while the fallback holds the same DateTime
            // formatted by ToString, which depends on the current culture.
            taskHistoryEntry.ChangeText = dateTime.Ticks.ToString();
            taskHistoryEntry.ChangeTextFallback = dateTime.ToString();
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnEstimatedEndChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            DateTime dateTime = _task.dateEnd;
            taskHistoryEntry.Field = "Task.EstimatedEndChanged";
            taskHistoryEntry.ChangeText = dateTime.Ticks.ToString();
            taskHistoryEntry.ChangeTextFallback = dateTime.ToString();
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnStartChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            // dateStart2 and dateEnd2 are logged as "StartChanged" and "EndChanged", while
            // dateStart and dateEnd are logged as the estimated start and end.
            DateTime dateTime = _task.dateStart2;
            taskHistoryEntry.Field = "Task.StartChanged";
            taskHistoryEntry.ChangeText = dateTime.Ticks.ToString();
            taskHistoryEntry.ChangeTextFallback = dateTime.ToString();
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnEndChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            DateTime dateTime = _task.dateEnd2;
            taskHistoryEntry.Field = "Task.EndChanged";
            taskHistoryEntry.ChangeText = dateTime.Ticks.ToString();
            taskHistoryEntry.ChangeTextFallback = dateTime.ToString();
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnUserChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            User user = _task.user;
            taskHistoryEntry.Field = "Task.UserChanged";
            // A cleared user is a change too; its entry has an empty change text and fallback.
            taskHistoryEntry.ChangeText = user == null ? string.Empty : user.Id.ToString();
            taskHistoryEntry.ChangeTextFallback = user == null ? string.Empty : user.lastName;
            SaveTaskHistoryEntry(taskHistoryEntry);
        }

        public void CreateHistoryEntryOnStatusChanged(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = CreateTaskHistoryEntry(_task);
            // The numeric status goes into ChangeText and the name TaskStatus.getName gives for it
            // into the fallback.
            int status = _task.status;
            taskHistoryEntry.Field = "Task.StatusChanged";
            taskHistoryEntry.ChangeText = status.ToString();
            taskHistoryEntry.ChangeTextFallback = TaskStatus.getName(status);
            SaveTaskHistoryEntry(taskHistoryEntry);
        }


        public DataTable GetHistoryEntriesByTaskId(long _taskId)
        {
            // Returns the DAO's table unchanged.
            return taskHistoryEntryDAO.LoadHistoryEntriesByTaskId(_taskId);
        }

        /// <summary>
        /// Add History for a new created Task
        /// </summary>
        public void AddHistoryEntriesForNewTask(Task _task)
        {
            // The creation entry comes first and the status entry last; each entry takes its own
            // UtcNow timestamp in CreateTaskHistoryEntry.
            CreateHistoryEntryOnTaskCreated(_task);

            // Unset dates, held as DateTime.MinValue, and a null user produce no entry, while the
            // status entry is always written.
            if (DateTime.MinValue.Equals(_task.dateStart) == false)
            {
                CreateHistoryEntryOnEstimatedStartChanged(_task);
            }

            if (DateTime.MinValue.Equals(_task.dateEnd) == false)
            {
                CreateHistoryEntryOnEstimatedEndChanged(_task);
            }

            if (DateTime.MinValue.Equals(_task.dateStart2) == false)
            {
                CreateHistoryEntryOnStartChanged(_task);
            }

            if (DateTime.MinValue.Equals(_task.dateEnd2) == false)
            {
                CreateHistoryEntryOnEndChanged(_task);
            }

            if (_task.user != null)
            {
                CreateHistoryEntryOnUserChanged(_task);
            }

            CreateHistoryEntryOnStatusChanged(_task);
        }

        /// <summary>
        /// Add History for a existing Task in case of Data has changed 
        /// </summary>
        public void AddHistoryEntriesForExistingTask(Task _task, Task _oldTask)
        {
            // Each differing field gets its own entry; a date reset to DateTime.MinValue also
            // counts and is logged with Ticks 0.
            if (_task.dateStart.Equals(_oldTask.dateStart) == false)
            {
                CreateHistoryEntryOnEstimatedStartChanged(_task);
            }

            if (_task.dateEnd.Equals(_oldTask.dateEnd) == false)
            {
                CreateHistoryEntryOnEstimatedEndChanged(_task);
            }

            if (_task.dateStart2.Equals(_oldTask.dateStart2) == false)
            {
                CreateHistoryEntryOnStartChanged(_task);
            }

            if (_task.dateEnd2.Equals(_oldTask.dateEnd2) == false)
            {
                CreateHistoryEntryOnEndChanged(_task);
            }

            // Users are compared through Persistent.AreEqual, and a user removed from the task is
            // logged through the empty-text branch of CreateHistoryEntryOnUserChanged.
            if (Persistent.AreEqual(_oldTask.user, _task.user) == false)
            {
                CreateHistoryEntryOnUserChanged(_task);
            }

            if (_task.status != _oldTask.status)
            {
                CreateHistoryEntryOnStatusChanged(_task);
            }
        }

        /// <summary>
        /// Asks the DAO for the user on the latest "Task.StatusChanged" entry of this task for the
        /// given status, passing _substituteUser through; when no entry matches, null is returned
        /// instead of the DAO's EmptyResultDataAccessException.
        /// </summary>
        public User GetUserFromLastStatusChangedHistoryEntry(Task _task, int _taskStatus, bool _substituteUser)
        {
            try {
                return TaskHistoryEntryDAO.LoadUserFromLastStatusChangedHistoryEntry(_task.Id, _taskStatus, 
                    "Task.StatusChanged", _substituteUser);
            }
            catch (Spring.Dao.EmptyResultDataAccessException) {
                return null;
            }
        }

        /// <summary>
        /// Protected virtual so subclasses such as ServiceCallHistoryManager can reuse or replace
        /// how entries are stored.
        /// </summary>
        protected virtual void SaveTaskHistoryEntry(TaskHistoryEntry _taskHistoryEntry)
        {
            TaskHistoryEntryDAO.Save(_taskHistoryEntry);
        }

        protected virtual TaskHistoryEntry CreateTaskHistoryEntry(Task _task)
        {
            TaskHistoryEntry taskHistoryEntry = new TaskHistoryEntry();
            User originalUser = null;
            User currentUser = null;

            // A missing user context is tolerated: UserNotFoundException leaves the user null, and
            // without a current user the entry is saved with no User.
            try
            {
                originalUser = this.UserContextManager.OriginalUser;
            }
            catch (UserNotFoundException) { }

            try
            {
                currentUser = this.UserContextManager.CurrentUser;
            }
            catch (UserNotFoundException) { }

            if (currentUser != null)
            {
                taskHistoryEntry.User = currentUser;
            }
            // SubstituteUser is only set when the current and original users differ.
            if ((originalUser != null) && (currentUser != null) && !Persistent.AreEqual(currentUser, originalUser))
            {
                taskHistoryEntry.SubstituteUser = originalUser;
            }

            // Each entry gets its own UTC timestamp at the moment it is built.
            taskHistoryEntry.DateCreated = DateTime.UtcNow;
            taskHistoryEntry.Task = _task;

            return taskHistoryEntry;
        }
    }
}
