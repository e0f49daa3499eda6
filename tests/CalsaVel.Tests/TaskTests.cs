/*
 * Tests tasks, their history and time tracking through the service context. TaskArea wraps a
 * MailArea, which supplies the mandator, agent, role, users and customers, and adds helpers for
 * cases, unsaved tasks that begin at one fixed moment, and string columns of history tables. Each
 * test gets the workflow, task and history managers from a new area, saves tasks against a case, a
 * problem or nothing, and checks statuses, task history rows, case history fields, task actions,
 * deletion and the running time total on the case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The mail area (mandator, agent as the current user, category) with cases of it and tasks of
    /// the mandator, made through the context.
    /// </summary>
    internal class TaskArea
    {
        /// <summary>
        /// Public so that tests can reach the user area and role behind it, e.g. to make a
        /// substitute user.
        /// </summary>
        public readonly MailArea Mail;
        /// <summary>
        /// A fixed start makes each task's dates known, with the end following from the hours
        /// alone.
        /// </summary>
        public readonly DateTime Start = new DateTime(2031, 3, 4, 9, 0, 0);

        public TaskArea(ContextFixture _fixture)
        {
            Mail = new MailArea(_fixture);
        }

        public User Agent { get { return Mail.Agent; } }

        public Mandator Mandator { get { return Mail.Mandator; } }

        public T Get<T>(string _name)
        {
            return Mail.Get<T>(_name);
        }

        /// <summary>
        /// Each case gets a unique title and a new customer of its own.
        /// </summary>
        public Case NewCase(string _title)
        {
            return Mail.NewCase(UserArea.Unique(_title), Mail.NewCustomer(UserArea.Unique("Customer")));
        }

        /// <summary>
        /// An unsaved task of the mandator from Start for the hours, without status yet.
        /// </summary>
        public Task NewTask(string _discriminator, User _user, double _hours)
        {
            // Status unknown lets the tests see what the workflow sets, e.g. scheduled in J15; 2
            // hours gives dateEnd two hours after Start.
            return new Task { discriminator = _discriminator, Title = UserArea.Unique("Task "), status = TaskStatus.unknown, user = _user, Mandator = Mandator,
                              dateStart = Start, dateEnd = Start.AddHours(_hours) };
        }

        /// <summary>
        /// Convert.ToString turns DBNull into "", so a null column reads the same as an empty one.
        /// </summary>
        public string[] Fields(DataTable _history, string _column)
        {
            return _history.Rows.Cast<DataRow>().Select(_row => Convert.ToString(_row[_column])).ToArray();
        }
    }

    /// <summary>
    /// J15: tasks and time tracking.
    /// </summary>
    [Collection("context")]
    public class TaskTests
    {
        private readonly TaskArea area;
        private readonly ITaskWorkflowManager workflow;
        private readonly ITaskManager tasks;
        private readonly ITaskHistoryManager history;

        public TaskTests(ContextFixture _fixture)
        {
            // A new area for each test gives each one its own mandator, agent and cases.
            area = new TaskArea(_fixture);
            workflow = area.Get<ITaskWorkflowManager>("taskWorkflowManager");
            tasks = area.Get<ITaskManager>("taskManager");
            history = area.Get<ITaskHistoryManager>("taskHistoryManager");
        }

        [Fact]
        public void J15_ATaskOfACaseGoesThroughItsStatesWithHistoryActionsAndHeader_AndTrackedTimeSumsUpOnTheCase()
        {
            Case incident = area.NewCase("Printer ");
            Task task = area.NewTask(TaskType.TechnicianAppointment, area.Agent, 2);
            task.Title = "  Visit the printer  ";
            // Saving with the case makes its task header, trims the title, sets the status to
            // scheduled and uses the id as the business id.
            workflow.SaveTask(task, incident);

            Assert.True(incident.TaskHeader.isPersistent());
            Assert.Equal(TaskStatus.scheduled, task.status);
            Assert.Equal("Visit the printer", task.Title);
            Assert.Equal(task.Id.ToString(), tasks.GetTaskById(task.Id).boTaskId);
            TaskHeader header = area.Get<ITaskHeaderManager>("taskHeaderManager").Load(incident.TaskHeader.Id);
            Assert.Equal(new[] { task.Id }, tasks.GetTasksByTaskHeaderId(header.Id).Select(_task => _task.Id));
            Assert.Equal(header.Id, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).TaskHeader.Id);
            DataTable listed = tasks.FindTasksOfCase40(incident, new Support.TaskSearchParam { MandatorId = area.Mandator.Id, AssignedUserId = area.Agent.Id }, null);
            Assert.Equal(new[] { task.Id }, listed.Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbTask_ID"])));

            task.status = TaskStatus.inProgress;
            workflow.SaveTask(task);
            task.status = TaskStatus.complete;
            User substitute = area.Mail.Users.NewUser(new[] { area.Mail.Role }, new SupportTeam[0]);
            // The substitute is set as original user only around the completing save and cleared
            // at once, so later saves are not affected.
            area.Get<IUserContextManager>("userContextManager").OriginalUser = substitute;
            workflow.SaveTask(task, incident);
            area.Get<IUserContextManager>("userContextManager").OriginalUser = null;
            // With true the lookup gives the recorded original user, the substitute; with false it
            // gives the acting agent.
            Assert.Equal(substitute.Id, history.GetUserFromLastStatusChangedHistoryEntry(task, TaskStatus.complete, true).Id);
            Assert.Contains("InProgress", area.Fields(history.GetHistoryEntriesByTaskId(task.Id), "changeTextFallback"));
            Assert.Contains(TaskStatus.inProgress, TaskStatus.GetAvalibleStatusesByTypes(TaskType.ChangeManagement));
            // The first save writes Created and one entry each for start, end, user and status;
            // the two later saves add one StatusChanged each, three in all.
            Assert.Equal(new[] { "Task.Created", "Task.EstimatedStartChanged", "Task.EstimatedEndChanged", "Task.UserChanged", "Task.StatusChanged", "Task.StatusChanged", "Task.StatusChanged" },
                area.Fields(history.GetHistoryEntriesByTaskId(task.Id), "field"));
            Assert.Equal(area.Agent.Id, history.GetUserFromLastStatusChangedHistoryEntry(task, TaskStatus.complete, false).Id);
            Assert.Contains("CaseHistory.Task.Status.Changed", area.Fields(area.Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(incident), "field"));

            ITaskActionManager actions = area.Get<ITaskActionManager>("taskActionManager");
            // Unknown action names are dropped, so only SendMail remains; ProcessTask need only
            // run without throwing.
            actions.SetTaskActions(task.Id, new List<string> { "SendMail", "NoSuchAction" });
            Assert.Equal(new[] { "SendMail" }, actions.GetTaskActionNames(task));
            actions.ProcessTask(task);

            ITimeTrackingWorkflowManager timeTracking = area.Get<ITimeTrackingWorkflowManager>("timeTrackingWorkflowManager");
            TimeTracking first = new TimeTracking { SupportCase = incident, Duration = 30 };
            timeTracking.SaveTimeTracking(first);
            timeTracking.SaveTimeTracking(new TimeTracking { SupportCase = incident, Duration = 15 });
            // Entries add up on the case: 30 + 15 = 45, and deleting the first leaves 15.
            Assert.Equal(45, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
            timeTracking.DeleteTimeTracking(first);
            Assert.Equal(15, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
        }

        [Fact]
        public void AnAppointmentSavedUnchangedGetsNoHistory_AChangedOneOnlyForWhatChanged_AndOtherKindsNone()
        {
            Case incident = area.NewCase("Scanner ");
            Task appointment = area.NewTask(TaskType.TechnicianAppointment, null, 1);
            workflow.SaveTask(appointment, incident);
            // The count after the first save is the baseline that the unchanged save must not
            // raise.
            int written = history.GetHistoryEntriesByTaskId(appointment.Id).Rows.Count;
            workflow.SaveTask(appointment);
            Assert.Equal(written, history.GetHistoryEntriesByTaskId(appointment.Id).Rows.Count);
            appointment.dateEnd = appointment.dateEnd.AddHours(1);
            appointment.user = area.Agent;
            workflow.SaveTask(appointment, incident);
            // Skip relies on the rows coming back in writing order; only the end and the user
            // changed, so start gets no entry.
            Assert.Equal(new[] { "Task.EstimatedEndChanged", "Task.UserChanged" }, area.Fields(history.GetHistoryEntriesByTaskId(appointment.Id), "field").Skip(written));
            Assert.Equal(2, area.Fields(area.Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(incident), "field")
                .Count(_field => _field == "CaseHistory.Task.User.Assigned"));
            // Both lookups give null instead of throwing when no matching status entry is found.
            Assert.Null(history.GetUserFromLastStatusChangedHistoryEntry(appointment, TaskStatus.complete, false));
            Assert.Null(history.GetUserFromLastStatusChangedHistoryEntry(appointment, TaskStatus.scheduled, true));
            appointment.user = null;
            workflow.SaveTask(appointment, incident);
            DataRow cleared = history.GetHistoryEntriesByTaskId(appointment.Id).Rows.Cast<DataRow>().Last();
            // Clearing the user writes a UserChanged row with empty texts; Fields maps null to "",
            // so either form passes.
            Assert.Equal(new[] { "Task.UserChanged", "", "" }, new[] { cleared["field"], cleared["changeText"], cleared["changeTextFallback"] }.Select(Convert.ToString));

            Task userDefined = area.NewTask(TaskType.UserDefined, area.Agent, 1);
            workflow.SaveTask(userDefined, incident);
            // A user-defined task gets no history rows at all.
            Assert.Equal(0, history.GetHistoryEntriesByTaskId(userDefined.Id).Rows.Count);
            Assert.Equal(new[] { appointment.Id, userDefined.Id }, tasks.GetTasksByTaskHeaderId(incident.TaskHeader.Id).Select(_task => _task.Id).OrderBy(_id => _id));
        }

        [Fact]
        public void TasksNotYetStoredOrOfAnUnknownObjectAreRefused()
        {
            // Assert.Throws<Exception> requires exactly the type Exception, not a subclass.
            Assert.Throws<Exception>(() => workflow.SaveTask(area.NewTask(TaskType.UserDefined, null, 1)));
            Task stored = area.NewTask(TaskType.UserDefined, null, 1);
            // Saving with a null object is accepted, yet the single-argument save of the same task
            // is still refused below.
            workflow.SaveTask(stored, null);
            Assert.Throws<Exception>(() => workflow.SaveTask(stored));
            // A user is not an object a task can be saved against.
            Assert.Throws<Exception>(() => workflow.SaveTask(area.NewTask(TaskType.UserDefined, null, 1), area.Agent));
        }

        [Fact]
        public void AProblemTaskIsUserDefinedAndRelated_AStandByTaskIsDeletedWithItsRelations_OthersAreOnlyMarkedDeleted()
        {
            IPersistenceTemplate template = area.Get<IPersistenceTemplate>("persistenceTemplate");
            Problem problem = new Problem { problemTitle = UserArea.Unique("Problem ") };
            template.SaveObject(problem);
            Task standBy = area.NewTask(TaskType.StandBy, null, 1);
            workflow.SaveTask(standBy, problem);
            // Saved against a problem, the StandBy task is stored as user-defined and gets one
            // relation row.
            Assert.Equal(TaskType.UserDefined, standBy.discriminator);
            Spring.Data.Common.IDbParameters task = template.CreateDbParameters();
            task.AddWithValue("p0", standBy.Id);
            // The closure runs the count again on each call, with p0 bound to the task's id.
            Func<long> relations = () => Convert.ToInt64(template.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM tbCaseAndTaskRelation WHERE tbTask_ID = @p0", task));
            Assert.Equal(1, relations());

            // Set back to StandBy so that the delete removes the task and its relation instead of
            // only marking it.
            standBy.discriminator = TaskType.StandBy;
            workflow.DeleteTask(standBy);
            Assert.Equal(0, relations());
            Assert.Throws<EmptyResultDataAccessException>(() => tasks.GetTaskById(standBy.Id));

            Task other = area.NewTask(TaskType.Maintenance, null, 1);
            workflow.SaveTask(other, null);
            workflow.DeleteTask(other);
            // A maintenance task stays stored with the status deleted.
            Assert.Equal(TaskStatus.deleted, tasks.GetTaskById(other.Id).status);
        }

        [Fact]
        public void ChangedTimeKeepsItsCreatorAndDate_AndEachStepIsInTheCaseHistory()
        {
            Case incident = area.NewCase("Router ");
            ITimeTrackingWorkflowManager timeTracking = area.Get<ITimeTrackingWorkflowManager>("timeTrackingWorkflowManager");
            ITimeTrackingManager entries = area.Get<ITimeTrackingManager>("timeTrackingManager");
            TimeTracking entry = new TimeTracking { SupportCase = incident, Duration = 20 };
            timeTracking.SaveTimeTracking(entry);
            DateTime created = entries.GetTimeTracking(entry.Id).DateCreated;
            // Switching the acting user before the change shows that a modification keeps the
            // first creator and date.
            area.Mail.Users.ActAs(area.Mail.Users.NewUser(new[] { area.Mail.Role }, new SupportTeam[0]));
            entry.Duration = 50;
            timeTracking.SaveTimeTracking(entry);
            // The changed entry replaces its duration: the total is 50, not 20 + 50 = 70.
            Assert.Equal(50, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
            Assert.Equal(area.Agent.Id, entries.GetTimeTracking(entry.Id).CreatedByUser.Id);
            Assert.Equal(created, entries.GetTimeTracking(entry.Id).DateCreated);
            Assert.Equal(new[] { 50 }, entries.GetTimeTrackingForCase(incident).Rows.Cast<DataRow>().Select(_row => Convert.ToInt32(_row["duration"])));
            timeTracking.DeleteTimeTracking(entry);
            Assert.Equal(0, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
            // Filtering to the time tracking fields leaves the add, change and delete in that
            // order.
            Assert.Equal(new[] { "CaseHistory.Case.TimeTracking.Added", "CaseHistory.Case.TimeTracking.Modified", "CaseHistory.Case.TimeTracking.Deleted" },
                area.Fields(area.Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(incident), "field")
                    .Where(_field => _field.Contains("TimeTracking")));
        }
    }
}
