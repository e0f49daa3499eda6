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
        public readonly MailArea Mail;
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

        public Case NewCase(string _title)
        {
            return Mail.NewCase(UserArea.Unique(_title), Mail.NewCustomer(UserArea.Unique("Customer")));
        }

        /// <summary>
        /// An unsaved task of the mandator from Start for the hours, without status yet.
        /// </summary>
        public Task NewTask(string _discriminator, User _user, double _hours)
        {
            return new Task { discriminator = _discriminator, Title = UserArea.Unique("Task "), status = TaskStatus.unknown, user = _user, Mandator = Mandator,
                              dateStart = Start, dateEnd = Start.AddHours(_hours) };
        }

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
            workflow.SaveTask(task, incident);

            Assert.True(incident.TaskHeader.isPersistent());
            Assert.Equal(TaskStatus.scheduled, task.status);
            Assert.Equal("Visit the printer", task.Title);
            Assert.Equal(task.Id.ToString(), tasks.GetTaskById(task.Id).boTaskId);
            TaskHeader header = area.Get<ITaskHeaderManager>("taskHeaderManager").Load(incident.TaskHeader.Id);
            Assert.Equal(new[] { task.Id }, tasks.GetTasksByTaskHeaderId(header.Id).Select(_task => _task.Id));
            Assert.Equal(header.Id, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).TaskHeader.Id);

            task.status = TaskStatus.inProgress;
            workflow.SaveTask(task);
            task.status = TaskStatus.complete;
            workflow.SaveTask(task, incident);
            Assert.Equal(new[] { "Task.Created", "Task.EstimatedStartChanged", "Task.EstimatedEndChanged", "Task.UserChanged", "Task.StatusChanged", "Task.StatusChanged", "Task.StatusChanged" },
                area.Fields(history.GetHistoryEntriesByTaskId(task.Id), "field"));
            Assert.Equal(area.Agent.Id, history.GetUserFromLastStatusChangedHistoryEntry(task, TaskStatus.complete, false).Id);
            Assert.Contains("CaseHistory.Task.Status.Changed", area.Fields(area.Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(incident), "field"));

            ITaskActionManager actions = area.Get<ITaskActionManager>("taskActionManager");
            actions.SetTaskActions(task.Id, new List<string> { "SendMail", "NoSuchAction" });
            Assert.Equal(new[] { "SendMail" }, actions.GetTaskActionNames(task));
            actions.ProcessTask(task);

            ITimeTrackingWorkflowManager timeTracking = area.Get<ITimeTrackingWorkflowManager>("timeTrackingWorkflowManager");
            TimeTracking first = new TimeTracking { SupportCase = incident, Duration = 30 };
            timeTracking.SaveTimeTracking(first);
            timeTracking.SaveTimeTracking(new TimeTracking { SupportCase = incident, Duration = 15 });
            Assert.Equal(45, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
            timeTracking.DeleteTimeTracking(first);
            Assert.Equal(15, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).timeTrackingTotal);
        }
    }
}
