/*
 * Tests of requests for change, changes, change categories and templates, forward schedules of
 * changes and releases, all run against the services in the shared ContextFixture. ChangeArea
 * builds the setting for each test object. It makes a mail area and its mandator, looks up or
 * creates the right RFC.Manage, makes a role that holds it, and creates two users with mail
 * switched on. It makes the manager the acting user with the rights the test asks for, and saves
 * mail templates whose subjects end in the area's unique token. Its helpers save categories,
 * requests, changes, tasks and schedules through the managers and workflows. The tests then read
 * statuses, workflow action lists, search rows, history fields and received mail subjects. Calls
 * that create a schedule run inside a StandIn for the external ticket service on TicketPort.
 */
using System;
using System.Collections;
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
    /// The mail area's mandator (with its locale) with a change manager (the current user) and a
    /// processor who hold the right RFC.Manage and get mail, the mandator's mail templates of
    /// requests for change, changes and schedules (subjects carrying the area's token), and
    /// change categories, made through the context.
    /// </summary>
    internal class ChangeArea
    {
        /// <summary>
        /// Every StandIn of external_ticket_service.py in these tests is opened on this one port.
        /// </summary>
        public const int TicketPort = 8792;
        /// <summary>
        /// The token is unique to this area and is appended to each template subject. Mails()
        /// results can then be matched against Subject(name) without picking up mail sent for
        /// another area.
        /// </summary>
        public readonly string Token = UserArea.Unique("T");
        public readonly MailArea Mail;
        public readonly UserArea Users;
        public readonly Mandator Mandator;
        public readonly Role Role;
        public readonly User Manager;
        public readonly User Processor;

        public ChangeArea(ContextFixture _fixture, params string[] _rights)
        {
            Mail = new MailArea(_fixture);
            Users = Mail.Users;
            Mandator = Mail.Mandator;
            // RFC.Manage is looked up by boRightId first, so a right saved by an earlier area is
            // reused. A new one is saved only when the lookup returns null.
            IPersistenceTemplate template = Get<IPersistenceTemplate>("persistenceTemplate");
            IConditionBuilder condition = template.CreateConditionBuilder();
            condition.AddANDStatement("boRightId", "RFC.Manage", "=");
            Right right = (Right)template.LoadObjectByConditional(typeof(Right), condition);
            if (right == null)
            {
                right = new Right { boRightId = "RFC.Manage" };
                template.SaveObject(right);
            }
            Role = Users.NewRole(Mandator, false, right);
            Manager = NewUser();
            Processor = NewUser();
            // The manager becomes the acting user and holds exactly the rights that the test class
            // passes to this constructor.
            Users.ActAs(Manager, _rights);
            // A template is made for each event whose mail the tests look for. Each subject is the
            // event name followed by the token, and each body is "[DATA:title]".
            foreach (string name in new[] { "requestforchange.created", "RequestForChange.ProcessorUser.changed", "RequestForChange.accepted", "Change.ProcessorUser.changed",
                                            "Change.accepted", "forwardscheduleofchanges.alltasksprocessed" })
            {
                Mail.NewTemplate(name, Subject(name), "[DATA:title]", true, Mail.Locale);
            }
        }

        public T Get<T>(string _name)
        {
            return Users.Get<T>(_name);
        }

        public string Subject(string _template)
        {
            return _template + " " + Token;
        }

        /// <summary>
        /// A user of the role with mail in the mandator's locale.
        /// </summary>
        public User NewUser()
        {
            // Login, last name and address are made unique so that repeated areas do not collide.
            // Mail notification and escalation mails are switched on so that Mails() has something
            // to find.
            User user = new User
            {
                loginName = UserArea.Unique("login"), firstName = "Chris", lastName = UserArea.Unique("Change"), email = UserArea.Unique("u") + "@example.org",
                emailNotification = true, escalationEmails = true, locale = Mail.Locale, currentRole = Role
            };
            // The user is saved with a single role Id, the role of this area. The remaining
            // collections are empty and the last two arguments are null.
            Get<IUserManager>("userManager").SaveUser(user, new ArrayList { Role.Id }, new ArrayList(), null, null);
            return user;
        }

        /// <summary>
        /// The subjects of the mails received by the user.
        /// </summary>
        public string[] Mails(User _user)
        {
            return MailServer.Received(_user.email).Select(MailArea.Subject).ToArray();
        }

        /// <summary>
        /// Change categories have no manager that saves them; they are set up data.
        /// </summary>
        public ChangeCategory NewCategory(int _category, bool _releaseByOwner)
        {
            // Categories are saved directly through the persistence template, with a unique
            // business id and this area's mandator.
            ChangeCategory category = new ChangeCategory { boChangeCategoryId = UserArea.Unique("CC"), category = _category, releaseByOwner = _releaseByOwner, mandator = Mandator };
            Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(category);
            return category;
        }

        public RequestForChange NewRequest(ChangeCategory _category)
        {
            // Every request from this helper has the manager as creator and the processor as
            // processor, priority High, and a planned window from 08:00 to 18:00 on 1 May 2031.
            RequestForChange request = new RequestForChange
            {
                title = UserArea.Unique("Upgrade "), description = "New firmware", mandator = Mandator, changeCategory = _category, createdByUser = Manager, processorUser = Processor,
                datePlannedBegin = new DateTime(2031, 5, 1, 8, 0, 0), datePlannedEnd = new DateTime(2031, 5, 1, 18, 0, 0), priority = ChangePriority.High
            };
            // The 0 stands where another test passes a change template's Id, so the request is
            // saved without a template.
            Get<IRequestForChangeWorkflow>("requestForChangeWorkflow").SaveRequestForChange(request, 0, string.Empty);
            return request;
        }

        public Change NewChange()
        {
            // Each change from this helper gets a new category 1 that the owner does not release,
            // starts as PROPOSED, and has the manager, not the processor, as its processor.
            Change change = new Change { title = UserArea.Unique("Change "), description = "Swap the switch", mandator = Mandator, changeCategory = NewCategory(1, false), status = ChangeStatus.PROPOSED,
                                         processorUser = Manager, dateCreated = DateTime.UtcNow, dateStart = new DateTime(2031, 6, 1), dateEnd = new DateTime(2031, 6, 2) };
            Get<IChangeManager>("changeManager").SaveChange(change);
            return change;
        }

        /// <summary>
        /// A scheduled task of the mandator saved for the business object.
        /// </summary>
        public Task NewTask(Persistent _businessObject, ConfigurationItem _item)
        {
            Task task = new Task { Title = UserArea.Unique("Task "), status = TaskStatus.scheduled, Mandator = Mandator, user = Processor, configurationItem = _item,
                                   dateStart = new DateTime(2031, 5, 1, 9, 0, 0), dateEnd = new DateTime(2031, 5, 1, 10, 0, 0) };
            // The task is saved for the business object given, and tests later find that object
            // again from the task's Id.
            Get<ITaskWorkflowManager>("taskWorkflowManager").SaveTask(task, _businessObject);
            return task;
        }

        public ForwardScheduleOfChanges NewSchedule(string _title)
        {
            // Schedules from this helper have the processor as processor user. Some tests later
            // clear that field.
            ForwardScheduleOfChanges fsc = new ForwardScheduleOfChanges { title = _title, mandator = Mandator, dateCreated = DateTime.UtcNow, processorUser = Processor };
            Get<IForwardScheduleOfChangesManager>("forwardScheduleOfChangesManager").SaveForwardScheduleOfChanges(fsc);
            return fsc;
        }
    }

    /// <summary>
    /// J7: requests for change, changes, templates and categories.
    /// </summary>
    [Collection("context")]
    public class ChangeTests
    {
        private readonly ChangeArea area;
        private readonly IRequestForChangeManager requests;
        private readonly IRequestForChangeWorkflow requestWorkflow;
        private readonly IChangeManager changes;

        public ChangeTests(ContextFixture _fixture)
        {
            // Besides the manage rights, the manager gets the Display.Private rights, which lets
            // the search test see private requests and changes while acting as the manager.
            area = new ChangeArea(_fixture, "RFC.Manage", "Change.Manage", "RFC.Display.Private", "Change.Display.Private");
            requests = area.Get<IRequestForChangeManager>("requestForChangeManager");
            requestWorkflow = area.Get<IRequestForChangeWorkflow>("requestForChangeWorkflow");
            changes = area.Get<IChangeManager>("changeManager");
        }

        [Fact]
        public void J7_ARequestIsAcceptedTurnedIntoAChangeWithItsTasksAndTheChangeApproved()
        {
            // A new request must start as PROPOSED, and its business id must be its Id as text.
            // Saving it mails the processor the ProcessorUser.changed subject and mails the
            // creator the created subject.
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            Assert.Equal(ChangeStatus.PROPOSED, request.status);
            Assert.Equal(request.Id.ToString(), request.boRequestForChangeId);
            Assert.Contains(area.Subject("RequestForChange.ProcessorUser.changed"), area.Mails(area.Processor));
            Assert.Contains(area.Subject("requestforchange.created"), area.Mails(area.Manager));
            // A request with neither processor nor category can still be saved, and it also starts
            // as PROPOSED.
            RequestForChange unsorted = new RequestForChange { title = UserArea.Unique("Unsorted "), description = "No processor or category yet", mandator = area.Mandator, createdByUser = area.Manager };
            requestWorkflow.SaveRequestForChange(unsorted, 0, string.Empty);
            Assert.Equal(ChangeStatus.PROPOSED, requests.GetRequestForChangeById(unsorted.Id).status);
            Task task = area.NewTask(request, null);
            Assert.Equal(request.Id, requests.GetByTaskId(task.Id).Id);
            // The test checks the exact actions, and their order, that the edit view offers for a
            // proposed request.
            Assert.Equal(new[] { "CancelAction", "RejectAction", "AcceptAction", "BackToPoolAndSaveAction", "SaveAction" }, requestWorkflow.getAvailableWorkflowActions("EditAction", request).Cast<string>());

            // Setting the status to APPROVED and saving must mail the processor the accepted
            // subject and make CreateChangeAction available.
            request.status = ChangeStatus.APPROVED;
            requests.SaveRequestForChange(request);
            Assert.Contains(area.Subject("RequestForChange.accepted"), area.Mails(area.Processor));
            Assert.Contains("CreateChangeAction", requestWorkflow.getAvailableWorkflowActions("EditAction", request).Cast<string>());
            area.Get<IChangeWorkflow>("changeWorkflow").CreateChangeFromRequestForChangeAndUpdateRequestForChange(request, area.Processor);

            Change change = requests.GetRequestForChangeById(request.Id).Change;
            Assert.Equal(ChangeStatus.PROPOSED, change.status);
            Assert.Equal(request.title, change.title);
            // The change gets a copy of the request's task with a new Id, not the same task row,
            // and the copied task leads back to the change.
            Task moved = area.Get<ITaskManager>("taskManager").GetTasksOfChange(change).Cast<Task>().Single();
            Assert.NotEqual(task.Id, moved.Id);
            Assert.Equal(change.Id, changes.GetChangeByTaskId(moved.Id).Id);
            Assert.Equal(new[] { request.Id }, requests.GetByChangeId(change.Id).Cast<RequestForChange>().Select(_request => _request.Id));
            Assert.Equal(new[] { "CancelAction", "BackToPoolAndSaveAction", "RejectAction", "AcceptAction", "SaveAction" },
                         area.Get<IChangeWorkflow>("changeWorkflow").getAvailableWorkflowActions("EditAction", change).Cast<string>());

            // Creating the schedule from the change is expected to set the change to APPROVED,
            // mail the processor, and make the change read-only in the edit view.
            using (new StandIn("external_ticket_service.py", ChangeArea.TicketPort))
            {
                area.Get<IForwardScheduleOfChangesWorkflow>("forwardScheduleOfChangesWorkflow").CreateForwardScheduleOfChangesFromChangeAndSetChangeToApproved(change, area.Manager, area.Processor);
            }
            Assert.Equal(ChangeStatus.APPROVED, changes.GetChangeById(change.Id).status);
            Assert.Contains(area.Subject("Change.accepted"), area.Mails(area.Processor));
            Assert.True(area.Get<IChangeWorkflow>("changeWorkflow").isChangeReadOnly("EditAction", changes.GetChangeById(change.Id)));
        }

        [Fact]
        public void ARequestOfCategory0WithATemplateBecomesAChangeAndScheduleAtOnce()
        {
            // CATEGORY_AUTO is passed with owner release on. The template of that category carries
            // a task, which the request saved below is expected to copy.
            ChangeCategory auto = area.NewCategory(ChangeCategory.CATEGORY_AUTO, true);
            ChangeTemplate template = new ChangeTemplate { boChangeTemplateId = UserArea.Unique("CT"), title = "Patch day", changeCategory = auto, mandator = area.Mandator };
            area.Get<IChangeTemplateManager>("changeTemplateManager").SaveChangeTemplate(template);
            Task templateTask = area.NewTask(template, null);
            RequestForChange request = new RequestForChange
            {
                title = UserArea.Unique("Patch "), mandator = area.Mandator, changeCategory = auto, createdByUser = area.Manager, processorUser = area.Processor, status = 7,
                datePlannedBegin = new DateTime(2031, 7, 1), datePlannedEnd = new DateTime(2031, 7, 2)
            };
            // The request is saved with the template's Id in place of the 0 used elsewhere. A
            // change and a schedule are made as part of this one save, so the ticket StandIn has
            // to be open.
            using (new StandIn("external_ticket_service.py", ChangeArea.TicketPort))
            {
                requestWorkflow.SaveRequestForChange(request, template.Id, string.Empty);
            }

            // No created mail is sent for this request. The acting manager becomes supervisor of
            // both the request and the change, and the change is expected to hold status 5.
            Assert.DoesNotContain(area.Subject("requestforchange.created"), area.Mails(area.Manager));
            RequestForChange stored = requests.GetRequestForChangeById(request.Id);
            Assert.Equal(area.Manager.Id, stored.supervisorUser.Id);
            Change change = stored.Change;
            Assert.Equal(5, change.status);
            Assert.Equal(area.Manager.Id, change.supervisorUser.Id);
            ITaskManager tasks = area.Get<ITaskManager>("taskManager");
            // The template task is copied once onto the request, with a new Id. A task with the
            // same title also ends up on the change.
            Task copy = tasks.GetTasksOfRequestForChange(stored).Cast<Task>().Single();
            Assert.NotEqual(templateTask.Id, copy.Id);
            Assert.Equal(templateTask.Title, tasks.GetTasksOfChange(change).Cast<Task>().Single().Title);
            ForwardScheduleOfChanges fsc = area.Get<IForwardScheduleOfChangesManager>("forwardScheduleOfChangesManager").GetForwardScheduleOfChangesByChange(change);
            Assert.Equal(5, fsc.status);
            Assert.Equal(new object[] { "ForwardScheduleOfChangesHistory.Created", "ForwardScheduleOfChangesHistory.Status" },
                         IncidentArea.Column(area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(fsc.Id), "field").ToArray());
        }

        [Fact]
        public void RequestsJoinOnlyAProposedChange_AndOnlyANewUnassignedRequestIsDeleted()
        {
            IChangeWorkflow changeWorkflow = area.Get<IChangeWorkflow>("changeWorkflow");
            // A request can join a change only while the change is PROPOSED. When it joins, its
            // task moves to the change, and the moved task's boTaskId equals its Id as text.
            Change change = area.NewChange();
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            area.NewTask(request, null);
            changeWorkflow.AddRequestForChangeToExistingChange(request, change);
            Assert.Equal(change.Id, requests.GetRequestForChangeById(request.Id).Change.Id);
            Task moved = area.Get<ITaskManager>("taskManager").GetTasksOfChange(change).Cast<Task>().Single();
            Assert.Equal(moved.Id.ToString(), moved.boTaskId);

            change.status = ChangeStatus.APPROVED;
            changes.SaveChange(change);
            RequestForChange late = area.NewRequest(area.NewCategory(1, false));
            // Once the change is APPROVED, adding a request must throw a plain Exception, and the
            // request must stay without a change.
            Assert.Throws<Exception>(() => changeWorkflow.AddRequestForChangeToExistingChange(late, change));
            Assert.Null(requests.GetRequestForChangeById(late.Id).Change);

            // A request that has a user assigned cannot be marked deleted. Deletion succeeds only
            // after PushRfCBackToPool frees the request, and it leaves the status DELETED.
            late.user = area.Manager;
            requests.SaveRequestForChange(late);
            Assert.Throws<RequestForChangeUnableToDeleteException>(() => requests.SetSatusDeletedForRequestForChangeById(late.Id));
            requestWorkflow.PushRfCBackToPool(late);
            requests.SetSatusDeletedForRequestForChangeById(late.Id);
            Assert.Equal(ChangeStatus.DELETED, requests.GetRequestForChangeById(late.Id).status);
            // An Id that matches no request is expected to pass without an exception.
            requests.SetSatusDeletedForRequestForChangeById(-1);
        }

        [Fact]
        public void TheOwnerReleasesARequestOfHisCategory_OtherwiseOnlyTheRightDoes()
        {
            RequestForChange request = area.NewRequest(area.NewCategory(2, true));
            // The manager now acts with no rights, so AcceptAction can come only from owning a
            // request whose category is released by its owner.
            area.Users.ActAs(area.Manager);
            Assert.Contains("AcceptAction", requestWorkflow.getAvailableWorkflowActions("EditAction", request).Cast<string>());
            // Swapping in a category without owner release leaves only Cancel, BackToPool and
            // Save. The read-only view offers Cancel alone.
            request.changeCategory = area.NewCategory(2, false);
            Assert.Equal(new[] { "CancelAction", "BackToPoolAndSaveAction", "SaveAction" }, requestWorkflow.getAvailableWorkflowActions("EditAction", request).Cast<string>());
            Assert.Equal(new[] { "CancelAction" }, requestWorkflow.getAvailableWorkflowActions("ReadOnlyAction", request).Cast<string>());
            // A status the workflow does not know makes the action lookup throw a plain Exception.
            request.status = 42;
            Assert.Throws<Exception>(() => requestWorkflow.getAvailableWorkflowActions("EditAction", request));
        }

        [Fact]
        public void SearchesFindRequestsAndChangesByTitleStatusAndRelease_PrivateOnesOnlyWithTheRightOrWhenInvolved()
        {
            string word = UserArea.Unique("Firewall");
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            // Both the request and the change get the unique word in their title and are made
            // private, so only this test's rows match the searches below.
            request.title = word + " request";
            request.isPrivate = true;
            requests.SaveRequestForChange(request);
            Change change = area.NewChange();
            change.title = word + " change";
            change.isPrivate = true;
            changes.SaveChange(change);

            // Sorting the combined search by "type" must give the change before the request.
            RfCAndChangeSearchParams both = new RfCAndChangeSearchParams { Title = word, SortColumn = "type" };
            Assert.Equal(new object[] { "Change", "RFC" }, IncidentArea.Column(area.Get<IRfCAndChangeManager>("rfCAndChangeManager").SearchRfCAndChange(both), "type").ToArray());
            Assert.Equal(new object[] { request.Id }, IncidentArea.Column(requests.SearchRequestsForChange(new RequestForChangeSearchParams { Title = word }), "tbRequestForChange_ID").ToArray());
            // Filtering by status CLOSED must exclude the proposed request, and the business id
            // filter must still find the change.
            Assert.Equal(0, requests.SearchRequestsForChange(new RequestForChangeSearchParams { Title = word, Status = ChangeStatus.CLOSED }).Rows.Count);
            Assert.Equal(new object[] { change.Id }, IncidentArea.Column(changes.SearchChanges(new ChangeSearchParams { Title = word, BoId = change.boChangeId }), "tbChange_ID").ToArray());

            // Acting as the processor without the Display.Private rights, the search still finds
            // the private request, whose processor this user is. It does not find the private
            // change, whose processor is the manager.
            area.Users.ActAs(area.Processor);
            Assert.Equal(1, requests.SearchRequestsForChange(new RequestForChangeSearchParams { Title = word }).Rows.Count);
            Assert.Equal(0, changes.SearchChanges(new ChangeSearchParams { Title = word }).Rows.Count);
        }

        [Fact]
        public void ReportsHoldTheMandatorsRequestsAndChanges_PoolsAndEscalationTakeTheAssignedAndTheOldProposedOnes()
        {
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            Change change = area.NewChange();
            // The window runs from one hour before now to one hour after, so it covers the
            // dateCreated of the request and the change made just above.
            DateTime from = DateTime.UtcNow.AddHours(-1), to = DateTime.UtcNow.AddHours(1);
            Assert.Equal(new object[] { request.Id }, IncidentArea.Column(requests.SearchRequestsForChange(from, to, false, "dateCreated", "ASC", false), "tbRequestForChange_ID").ToArray());
            Assert.Equal(0, requests.SearchRequestsForChange(from, to, true, "dateCreated", "ASC", false).Rows.Count);
            Assert.Equal(new object[] { change.Id }, IncidentArea.Column(changes.SearchChangesData(from, to, "dateCreated", "ASC", false), "tbChange_ID").ToArray());

            // Once the request is assigned to the processor, it is returned for a list holding the
            // manager's Id but not for one holding the processor's Id. PushRfCsBackToPoolForUser
            // then clears its user.
            request.user = area.Processor;
            requests.SaveRequestForChange(request);
            Assert.Contains(requests.GetAssignedRfCsOfLoggedOutUsers(new List<long> { area.Manager.Id }).Cast<RequestForChange>(), _request => _request.Id == request.Id);
            Assert.DoesNotContain(requests.GetAssignedRfCsOfLoggedOutUsers(new List<long> { area.Processor.Id }).Cast<RequestForChange>(), _request => _request.Id == request.Id);
            requests.PushRfCsBackToPoolForUser(area.Processor);
            Assert.Null(requests.GetRequestForChangeById(request.Id).user);

            // With -1 the just-created request qualifies for escalation, and with 60 it does not.
            // After the update its urgency is Immediate and it no longer qualifies even with -1.
            Assert.Contains(requests.GetRequestsForChangeMeetingRequirementsForEscalation(-1).Cast<RequestForChange>(), _request => _request.Id == request.Id);
            Assert.DoesNotContain(requests.GetRequestsForChangeMeetingRequirementsForEscalation(60).Cast<RequestForChange>(), _request => _request.Id == request.Id);
            requests.UpdateRequestsForChangeMeetingRequirementsForEscalation(-1);
            Assert.Equal(ChangePriority.Immediate, requests.GetRequestForChangeById(request.Id).urgency);
            Assert.DoesNotContain(requests.GetRequestsForChangeMeetingRequirementsForEscalation(-1).Cast<RequestForChange>(), _request => _request.Id == request.Id);
        }

        [Fact]
        public void ARequestIsFoundByItsCaseUntilItLetsGoOfIt()
        {
            // The problem is saved straight through the persistence template with discriminator
            // "P" and is then set as the request's case.
            Problem problem = new Problem { problemTitle = UserArea.Unique("Problem "), discriminator = "P" };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(problem);
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            request.Case = problem;
            requests.SaveRequestForChange(request);

            Assert.Equal(request.Id, requests.GetRequestForChangeByCaseId(problem.Id).Id);
            // After the relation is removed, a lookup by the case Id must throw
            // EmptyResultDataAccessException instead of returning null.
            requests.RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(new[] { request.Id });
            Assert.Throws<EmptyResultDataAccessException>(() => requests.GetRequestForChangeByCaseId(problem.Id));
        }

        [Fact]
        public void CategoriesAreThoseOfTheMandator_TemplatesAreFoundByCategoryAndBusinessId()
        {
            ChangeCategory auto = area.NewCategory(ChangeCategory.CATEGORY_AUTO, false);
            ChangeCategory normal = area.NewCategory(1, true);
            // A category of a different, new mandator is saved so that the test can check it is
            // not among this mandator's categories.
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(new ChangeCategory { boChangeCategoryId = UserArea.Unique("CC"), category = 2, mandator = area.Users.NewMandator() });
            IChangeCategoryManager categories = area.Get<IChangeCategoryManager>("changeCategoryManager");
            Assert.Equal(new[] { auto.Id, normal.Id }, categories.GetAllChangeCategories().Cast<ChangeCategory>().Select(_category => _category.Id));
            Assert.Equal(auto.Id, categories.getChangeCategory0().Id);
            Assert.True(categories.GetChangeCategoryById(normal.Id).releaseByOwner);

            IChangeTemplateManager templates = area.Get<IChangeTemplateManager>("changeTemplateManager");
            ChangeTemplate template = new ChangeTemplate { boChangeTemplateId = UserArea.Unique("CT"), title = "B", changeCategory = auto, mandator = area.Mandator };
            templates.SaveChangeTemplate(template);
            templates.SaveChangeTemplate(new ChangeTemplate { boChangeTemplateId = UserArea.Unique("CT"), title = "A", changeCategory = auto, mandator = area.Mandator });
            templates.SaveChangeTemplate(new ChangeTemplate { boChangeTemplateId = UserArea.Unique("CT"), title = "C", changeCategory = normal, mandator = area.Mandator });
            // Only the templates of category 0 are returned, ordered by title as A then B.
            // Template C, which belongs to the normal category, is left out.
            Assert.Equal(new[] { "A", "B" }, templates.GetChangeTemplatesOfCategory0().Cast<ChangeTemplate>().Select(_template => _template.title));
            Assert.Equal(template.Id, templates.GetChangeTemplateByBoChangeTemplateID(template.boChangeTemplateId).Id);
            // After deletion, reading the template by Id must throw
            // EmptyResultDataAccessException.
            templates.DeleteChangeTemplate(template);
            Assert.Throws<EmptyResultDataAccessException>(() => templates.GetChangeTemplateById(template.Id));
        }

        [Fact]
        public void WithoutACategory0TheMandatorHasNoAutomaticTemplates()
        {
            // This area's mandator gets only a category 1, so there is no category 0, and asking
            // for its templates must throw EmptyResultDataAccessException.
            area.NewCategory(1, false);
            Assert.Throws<EmptyResultDataAccessException>(() => area.Get<IChangeTemplateManager>("changeTemplateManager").GetChangeTemplatesOfCategory0());
        }
    }

    /// <summary>
    /// J8: forward schedules of changes and releases.
    /// </summary>
    [Collection("context")]
    public class ForwardScheduleAndReleaseTests
    {
        private readonly ChangeArea area;
        private readonly IForwardScheduleOfChangesManager schedules;
        private readonly IReleaseManager releases;

        public ForwardScheduleAndReleaseTests(ContextFixture _fixture)
        {
            // Only Change.Manage is given here, so the manager acts without the Display.Private
            // rights.
            area = new ChangeArea(_fixture, "Change.Manage");
            schedules = area.Get<IForwardScheduleOfChangesManager>("forwardScheduleOfChangesManager");
            releases = area.Get<IReleaseManager>("releaseManager");
        }

        [Fact]
        public void J8_AScheduleIsMadeFromAChangeItsTasksWorkedAndOnCompletionTheChangeAndRequestsFollow()
        {
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            Change change = area.NewChange();
            // Mail notification is switched on for the change, and the change and its two tasks on
            // one configuration item then go into the schedule.
            change.emailNotification = true;
            area.Get<IChangeWorkflow>("changeWorkflow").AddRequestForChangeToExistingChange(request, change);
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "Core switch", status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            Task first = area.NewTask(change, item);
            Task second = area.NewTask(change, item);
            IForwardScheduleOfChangesWorkflow scheduleWorkflow = area.Get<IForwardScheduleOfChangesWorkflow>("forwardScheduleOfChangesWorkflow");
            long id;
            // Exactly one request that reached the ticket StandIn must carry the source
            // ForwardScheduleOfChanges and the new schedule's Id as Reference_Key.
            using (StandIn tickets = new StandIn("external_ticket_service.py", ChangeArea.TicketPort))
            {
                id = scheduleWorkflow.CreateForwardScheduleOfChangesFromChangeAndSetChangeToApproved(change, area.Manager, area.Processor);
                Assert.Single(tickets.Requests("\"Source\": \"ForwardScheduleOfChanges\"", "\"Reference_Key\": \"" + id + "\""));
            }

            ForwardScheduleOfChanges fsc = schedules.GetForwardScheduleOfChangesById(id);
            // The new schedule is expected to hold status 9, to have the manager (the first user
            // argument) as its creator, and to count the change's two tasks.
            Assert.Equal(9, fsc.status);
            Assert.Equal(id, schedules.GetForwardScheduleOfChangesByChange(change).Id);
            Assert.Equal(area.Manager.Id, fsc.createdByUser.Id);
            Assert.Equal(2, schedules.GetCountOfTasksForFSC(id));
            Assert.Equal(id, area.Get<IForwardScheduleOfChangesAndTaskRelationManager>("forwardScheduleOfChangesAndTaskRelationManager").GetForwardScheduleOfChangesByTask(first).Id);
            // The first task is expected to get "TK1" from the ticket StandIn as its external
            // ticket id.
            Assert.Equal("TK1", area.Get<ITaskManager>("taskManager").GetTaskById(first.Id).externalTicketId);

            ITaskWorkflowManager taskWorkflow = area.Get<ITaskWorkflowManager>("taskWorkflowManager");
            // Completing only the first task gives a completed count of 1 and no all-processed
            // mail yet. Completing the second gives a count of 2 and sends that mail to the
            // processor.
            first.status = TaskStatus.complete;
            taskWorkflow.SaveTask(first, fsc);
            Assert.Equal(1, schedules.GetCountOfTasksCompletedForFSC(id));
            Assert.DoesNotContain(area.Subject("forwardscheduleofchanges.alltasksprocessed"), area.Mails(area.Processor));
            second.status = TaskStatus.complete;
            taskWorkflow.SaveTask(second, fsc);
            Assert.Equal(2, schedules.GetCountOfTasksCompletedOrSynchronizedForFSC(id));
            Assert.Contains(area.Subject("forwardscheduleofchanges.alltasksprocessed"), area.Mails(area.Processor));

            // Completing the schedule with a start of 3 June 2031 is expected to complete the
            // change with the same start. The joined request moves to PIR with that date.
            fsc.status = ChangeStatus.COMPLETED;
            fsc.dateStart = new DateTime(2031, 6, 3);
            scheduleWorkflow.SaveForwardScheduleOfChange(fsc);

            Change completed = area.Get<IChangeManager>("changeManager").GetChangeById(change.Id);
            Assert.Equal(ChangeStatus.COMPLETED, completed.status);
            Assert.Equal(new DateTime(2031, 6, 3), completed.dateStart);
            RequestForChange followed = area.Get<IRequestForChangeManager>("requestForChangeManager").GetRequestForChangeById(request.Id);
            Assert.Equal(ChangeStatus.PIR, followed.status);
            Assert.Equal(new DateTime(2031, 6, 3), followed.dateStart);
            Assert.Equal(new object[] { "ForwardScheduleOfChangesHistory.Created", "ForwardScheduleOfChangesHistory.Task.Status.Changed", "ForwardScheduleOfChangesHistory.Task.Status.Changed",
                                        "ForwardScheduleOfChangesHistory.Status", "ForwardScheduleOfChangesHistory.Saved" },
                         IncidentArea.Column(area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(id), "field").ToArray());

            // The log is 13 characters of text, then 242 dots, a space and 45 dots, for 301
            // characters in all.
            string actionLog = " Fan replaced" + new string('.', 242) + " " + new string('.', 45);
            // The same ticket update is sent twice, and the history must then hold a single
            // Comment.Changed entry, so the repeated comment adds no second one.
            taskWorkflow.UpdateTicket(first.Id.ToString(), "TK1", actionLog, "Open", "N", "1", "2031-06-03", log4net.LogManager.GetLogger(GetType()));
            taskWorkflow.UpdateTicket(first.Id.ToString(), "TK1", actionLog, "Open", "N", "1", "2031-06-03", log4net.LogManager.GetLogger(GetType()));
            Assert.Single(IncidentArea.Column(area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(id), "field"),
                          "ForwardScheduleOfChangesHistory.Task.Comment.Changed");
        }

        [Fact]
        public void ASavedScheduleGetsAStatusEntryOnlyWhenTheStatusChanged_TheSearchFiltersAndHidesPrivateOnes()
        {
            string word = UserArea.Unique("Window");
            IForwardScheduleOfChangesWorkflow scheduleWorkflow = area.Get<IForwardScheduleOfChangesWorkflow>("forwardScheduleOfChangesWorkflow");
            // The first workflow save leaves the status as it is and gives only a Saved entry.
            // Setting status 9 and saving again adds a Status entry and another Saved entry.
            ForwardScheduleOfChanges fsc = area.NewSchedule(word + " public");
            fsc.dateStart = new DateTime(2032, 1, 10);
            fsc.dateEnd = new DateTime(2032, 1, 12);
            scheduleWorkflow.SaveForwardScheduleOfChange(fsc);
            fsc.status = 9;
            scheduleWorkflow.SaveForwardScheduleOfChange(fsc);
            // The hidden schedule is private, has no processor, and is saved through the manager
            // rather than the workflow.
            ForwardScheduleOfChanges hidden = area.NewSchedule(word + " private");
            hidden.isPrivate = true;
            hidden.processorUser = null;
            schedules.SaveForwardScheduleOfChanges(hidden);
            Assert.Equal(new object[] { "ForwardScheduleOfChangesHistory.Saved", "ForwardScheduleOfChangesHistory.Status", "ForwardScheduleOfChangesHistory.Saved" },
                         IncidentArea.Column(area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(fsc.Id), "field").ToArray());

            // The lambda fixes the word, the acting manager's Id and ascending sort by Id. Only
            // the status, the date range and the private flag vary between calls.
            Func<int, DateTime, DateTime, bool, DataTable> search = (_status, _start, _end, _private) =>
                schedules.SearchForwardScheduleOfChanges(_status, _start, _end, word, string.Empty, false, 0, false, _private, area.Manager.Id, "tbForwardScheduleOfChanges_ID", "ASC");
            // DateTime.MinValue for both dates sets no date limit. The private flag alone decides
            // whether the hidden schedule is listed.
            Assert.Equal(new object[] { fsc.Id, hidden.Id }, IncidentArea.Column(search(ChangeStatus.ALL, DateTime.MinValue, DateTime.MinValue, true), "tbForwardScheduleOfChanges_ID").ToArray());
            Assert.Equal(new object[] { fsc.Id }, IncidentArea.Column(search(ChangeStatus.ALL, DateTime.MinValue, DateTime.MinValue, false), "tbForwardScheduleOfChanges_ID").ToArray());
            // A range from 11 to 20 January overlaps the schedule's 10 to 12 January and finds it.
            // A start of 13 January with no end finds nothing.
            Assert.Equal(new object[] { fsc.Id }, IncidentArea.Column(search(9, new DateTime(2032, 1, 11), new DateTime(2032, 1, 20), true), "tbForwardScheduleOfChanges_ID").ToArray());
            Assert.Equal(0, search(9, new DateTime(2032, 1, 13), DateTime.MinValue, true).Rows.Count);
            Assert.Equal(0, schedules.SearchForwardScheduleOfChanges(ChangeStatus.ALL, DateTime.MinValue, DateTime.MinValue, word, string.Empty, false, 0, true, true, area.Manager.Id, "title", "ASC").Rows.Count);
        }

        [Fact]
        public void AReleaseListsItsRequestsAndChanges_OnDeleteItLetsThemGoAndIsOnlyMarkedDeleted()
        {
            // A new release is PLANNED, and its business id is expected to be its Id as text.
            Release release = new Release { title = UserArea.Unique("Release "), dateCreated = DateTime.UtcNow, status = ChangeStatus.PLANNED, createdByUser = area.Manager };
            releases.SaveRelease(release);
            Assert.Equal(release.Id.ToString(), releases.GetReleaseById(release.Id).boReleaseId);
            IRequestForChangeManager requests = area.Get<IRequestForChangeManager>("requestForChangeManager");
            RequestForChange request = area.NewRequest(area.NewCategory(1, false));
            request.Release = release;
            requests.SaveRequestForChange(request);
            IChangeManager changes = area.Get<IChangeManager>("changeManager");
            Change change = area.NewChange();
            change.Release = release;
            changes.SaveChange(change);

            Assert.Contains(releases.GetReleasesByStatus(ChangeStatus.PLANNED).Rows.Cast<DataRow>(), _row => Convert.ToInt64(_row["tbRelease_ID"]) == release.Id);
            Assert.Equal(new object[] { release.Id }, IncidentArea.Column(releases.Search(new ReleaseSearchParameters { Title = release.title }), "tbRelease_ID").ToArray());
            Assert.Equal(new[] { request.Id }, requests.GetRfCByRelease(release.Id).Cast<RequestForChange>().Select(_request => _request.Id));
            Assert.Equal(new[] { change.Id }, changes.GetChangesByRelease(release.Id).Cast<Change>().Select(_change => _change.Id));
            DataTable related = area.Get<IRfCAndChangeManager>("rfCAndChangeManager").GetAllRelateToRelease();
            // In the combined list of items tied to this release, the change comes before the
            // request.
            Assert.Equal(new object[] { "Change", "RFC" }, related.Rows.Cast<DataRow>().Where(_row => Convert.ToInt64(_row["tbRelease_ID"]) == release.Id).Select(_row => _row["type"]).ToArray());

            // Deleting the release unlinks its request and change and keeps the release with
            // status DELETED. GetAllReleases(false) leaves it out, while the overload without the
            // argument still lists it.
            releases.Delete(release);
            Assert.Null(requests.GetRequestForChangeById(request.Id).Release);
            Assert.Null(changes.GetChangeById(change.Id).Release);
            Assert.Equal(ChangeStatus.DELETED, releases.GetReleaseById(release.Id).status);
            Assert.DoesNotContain(releases.GetAllReleases(false).Cast<Release>(), _release => _release.Id == release.Id);
            Assert.Contains(releases.GetAllReleases().Cast<Release>(), _release => _release.Id == release.Id);
        }

        [Fact]
        public void SchedulesAreRelatedAsMasterAndChildWithAHistoryEntryOnEach()
        {
            ForwardScheduleOfChanges master = area.NewSchedule(UserArea.Unique("Master "));
            ForwardScheduleOfChanges child = area.NewSchedule(UserArea.Unique("Child "));
            Assert.Equal(master.Id.ToString(), schedules.GetForwardScheduleOfChangesById(master.Id).boForwardScheduleOfChangesId);
            Assert.False(schedules.AreForwardScheduleOfChangesRelated(master, child));

            // The child is named by its business id. The relation holds in one direction only,
            // which the counts and the reversed check below confirm.
            schedules.AddRelationShip(master, child.boForwardScheduleOfChangesId);

            Assert.True(schedules.AreForwardScheduleOfChangesRelated(master, child));
            Assert.False(schedules.AreForwardScheduleOfChangesRelated(child, master));
            Assert.Equal(1, schedules.GetCountOfChildFSCs(master.Id));
            Assert.Equal(0, schedules.GetCountOfMasterFSCs(master.Id));
            Assert.Equal(1, schedules.GetCountOfMasterFSCs(child.Id));
            // Seen from the child, the single related schedule is labelled "Master".
            DataTable related = schedules.SearchForwardScheduleOfChangesRelations(child.Id, "title", "ASC");
            Assert.Equal("Master", related.Rows.Cast<DataRow>().Single()["relationType"]);
            DataTable history = area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(child.Id);
            // The child gets exactly one history entry, ChildOf. It holds the master's business id
            // and the login of the acting manager.
            DataRow entry = history.Rows.Cast<DataRow>().Single();
            Assert.Equal("ForwardScheduleOfChangesHistory.ChildOf", entry["field"]);
            Assert.Equal(master.boForwardScheduleOfChangesId, entry["changeText"]);
            Assert.Equal(area.Manager.loginName, entry["loginName"]);
            // A business id that matches no schedule makes AddRelationShip throw
            // EmptyResultDataAccessException.
            Assert.Throws<EmptyResultDataAccessException>(() => schedules.AddRelationShip(master, UserArea.Unique("none")));
        }
    }
}
