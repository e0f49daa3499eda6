/*
 * Builds a fresh incident tenant per test class instance through the context and runs incident
 * scenarios against it: recording and finding, working a case, and a case's records. IncidentArea
 * creates the mandator, locale, teams, agent, mail templates, priority, category and customer in
 * order, then makes the agent the current user with the private-display rights. Its unique token
 * is appended to case titles and mail subjects, so searches and received mails can be narrowed to
 * this tenant in the shared context. Tests that switch the current user, such as to the customer
 * or to an agent without rights, depend on ActAs having been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// A tenant to work incidents in, made through the context: a mandator with its own locale,
    /// mail templates (subjects carrying the tenant's token), a support team, an agent acting as
    /// the current user, a priority group with a default priority, a category and a customer
    /// with mail. Support levels 1 and 2 are the shared ones.
    /// </summary>
    internal class IncidentArea
    {
        public readonly UserArea Users;
        /// <summary>
        /// Appended to mail template subjects and case titles so that Mails and title searches
        /// ignore other tenants' data.
        /// </summary>
        public readonly string Token = UserArea.Unique("T");
        public readonly Mandator Mandator;
        public readonly Locale Locale;
        public readonly Role AgentRole;
        public readonly SupportTeam Team;
        public readonly User Agent;
        public readonly CasePriority Priority;
        public readonly SupportCategory Category;
        public readonly Customer Customer;
        /// <summary>
        /// Levels 1 and 2 are looked up by number and created only if missing, so all areas share
        /// them.
        /// </summary>
        public readonly SupportLevel First, Second;

        /// <summary>
        /// The display rights for private notes, comments and attachments. IncidentRecordsTests
        /// shows that private records are listed only while the current user holds these rights.
        /// </summary>
        public static readonly string[] AgentRights = { "Case.Display.Private", "Case.Comment.Display.Private", "Case.Attachment.Display.Private" };

        public IncidentArea(ContextFixture _fixture)
        {
            Users = new UserArea(_fixture);
            IPersistenceTemplate template = Get<IPersistenceTemplate>("persistenceTemplate");
            Locale = new Locale { boLocaleId = UserArea.Unique("L") };
            template.SaveObject(Locale);
            Mandator = new Mandator { boMandatorId = UserArea.Unique("M"), description = "Incidents", IncidentPrefix = "IN", defaultLocale = Locale };
            Get<IMandatorManager>("mandatorManager").SaveMandator(Mandator);
            First = Level(1);
            Second = Level(2);
            AgentRole = Users.NewRole(Mandator, false);
            // One team per level; the agent belongs to both, and the category below is linked to
            // both.
            Team = new SupportTeam { name = UserArea.Unique("Team "), mandator = Mandator, supportLevel = First };
            SupportTeam secondTeam = new SupportTeam { name = UserArea.Unique("Team "), mandator = Mandator, supportLevel = Second };
            Get<ISupportTeamManager>("supportTeamManager").SaveSupportTeam(Team);
            Get<ISupportTeamManager>("supportTeamManager").SaveSupportTeam(secondTeam);
            Agent = Users.NewUser(new[] { AgentRole }, new[] { Team, secondTeam });
            // Makes the agent the current user, whom later saves and checks run as.
            Users.ActAs(Agent, AgentRights);

            IMessageTemplateManager templates = Get<IMessageTemplateManager>("messageTemplateManager");
            // One template per incident mail kind. Each has the subject "<name> <Token>" and the
            // body "Body of <name>" in the tenant's locale, which is how Mails recognises them.
            foreach (string name in new[] { "incident.create.external", "incident.create.internal", "incident.close", "incident.comment.external", "incident.comment.internal",
                                            "incident.attachment", "incident.solution.external", "incident.solution.internal", "incident.escalate.tolevel.1" })
            {
                templates.SaveMessageTemplate(new MessageTemplate { boMessageTemplateId = name }, new Description { locale = Locale, description = name + " " + Token },
                                              new Description { locale = Locale, description = "Body of " + name }, name);
            }

            CasePriorityGroup group = new CasePriorityGroup { boPriorityGroupId = UserArea.Unique("G"), mandator = Mandator };
            template.SaveObject(group);
            // isDefault makes cases built from a template get this priority, as a template test
            // asserts. The thresholds are minutes, as the escalation test's 90-minute case shows.
            Priority = new CasePriority { boPriorityId = UserArea.Unique("P"), isDefault = true, priorityGroup = group, escalationLevel1Threshold = 60, escalationLevel2Threshold = 120, overdueThreshold = 240 };
            template.SaveObject(Priority);
            // Escalation and mail notifications are on, so creating, commenting on, solving and
            // escalating a case send the matching template mails.
            Category = new SupportCategory
            {
                boSupportCategoryId = UserArea.Unique("C"), mandator = Mandator, priorityGroup = group, createCases = true, enableEscalation = true,
                sendCustomerEmailNotifications = true, sendEmailNotification = true, emailSenderAddress = "support@example.org", escalationLevel1RecipientList = "escalation@example.org"
            };
            Get<ISupportCategoryManager>("supportCategoryManager").SaveCategory(Category, new ArrayList { Team.Id, secondTeam.Id }, null);
            // The customer has mail enabled and the tenant's locale, so customer mails use the
            // templates above.
            Customer = new Customer { loginName = UserArea.Unique("cust"), firstName = "Cora", lastName = UserArea.Unique("Kunde"), email = UserArea.Unique("c") + "@example.org", emailNotification = true, locale = Locale };
            Get<ICustomerManager>("customerManager").SaveCustomer(Customer, null);
        }

        /// <summary>
        /// Every lookup goes through the user area's container access.
        /// </summary>
        public T Get<T>(string _name)
        {
            return Users.Get<T>(_name);
        }

        /// <summary>
        /// The shared support level with the number, made if there is none.
        /// </summary>
        private SupportLevel Level(int _level)
        {
            // GetSupportLevelByLevel throws EmptyResultDataAccessException when no level has that
            // number. The catch then saves one; for example, Level(2) creates "Level2" named
            // "Level 2".
            try
            {
                return Get<ISupportLevelManager>("supportLevelManager").GetSupportLevelByLevel(_level);
            }
            catch (EmptyResultDataAccessException)
            {
                SupportLevel level = new SupportLevel { boSupportLevelId = "Level" + _level, name = "Level " + _level, level = _level };
                Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(level);
                return level;
            }
        }

        /// <summary>
        /// Each new case is open, at level 1, created by the agent for the tenant's customer, and
        /// has the token in its title. Saving it through the workflow manager assigns its id and bo
        /// id.
        /// </summary>
        public Case NewCase(string _title)
        {
            Case incident = new Case
            {
                problemTitle = _title + " " + Token, problemDescription = "It does not work", customer = Customer, supportCategory = Category, priority = Priority,
                supportLevel = First, supportLocale = Locale, createdByUser = Agent, caseStatus = CaseStatus.Open
            };
            Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(incident);
            return incident;
        }

        /// <summary>
        /// The mails received whose subject is the tenant's subject of the template.
        /// </summary>
        public string[] Mails(string _template)
        {
            // Compares the whole subject, e.g. "incident.close T…" for the close template, so
            // mails of other tenants or templates are left out.
            return MailServer.Received("").Where(_mail => MailArea.Subject(_mail) == _template + " " + Token).ToArray();
        }

        public Case Reload(Case _case)
        {
            return Get<ICaseManager>("caseManager").GetCaseById(_case.Id);
        }

        /// <summary>
        /// The fields of the case's history entries, oldest first.
        /// </summary>
        public List<string> History(Case _case)
        {
            // Returns one field name per history row, in the order the manager returns them.
            DataTable entries = Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(_case);
            return entries.Rows.Cast<DataRow>().Select(_row => (string)_row["field"]).ToList();
        }

        public static List<object> Column(DataTable _table, string _column)
        {
            // Returns one value per row, in row order; tests compare it with expected arrays.
            return _table.Rows.Cast<DataRow>().Select(_row => _row[_column]).ToList();
        }
    }

    /// <summary>
    /// J1: record and find incidents.
    /// </summary>
    [Collection("context")]
    public class IncidentRecordTests
    {
        private readonly IncidentArea area;
        private readonly ICaseManager cases;

        public IncidentRecordTests(ContextFixture _fixture)
        {
            area = new IncidentArea(_fixture);
            cases = area.Get<ICaseManager>("caseManager");
        }

        [Fact]
        public void CaseIsSavedLoadedSearchedRelatedAndMadeFromATemplate()
        {
            Case incident = area.NewCase("Printer");
            // The bo id is the mandator's incident prefix followed by the case id.
            Assert.Equal("IN" + incident.Id, incident.boSupportCaseId);
            Case loaded = cases.GetCaseById(incident.Id);
            Assert.Equal(incident.problemTitle, loaded.problemTitle);
            Assert.Equal(area.Customer.Id, loaded.customer.Id);
            Assert.Equal(incident.Id, cases.GetCaseByBoId(incident.boSupportCaseId).Id);
            // Mail and level entries are filtered out, so the expected list holds only the
            // creation, category, priority and unassigned entries.
            Assert.Equal(new[] { "CaseHistory.Created", "CaseHistory.Category", "CaseHistory.Priority", "CaseHistory.UnAssigned" },
                         area.History(incident).Where(_field => _field != "CaseHistory.AutomaticMailToCustomer" && _field != "CaseHistory.Level"));

            // The customer finds it among the incidents of the my-incidents search, not another customer's case.
            Case foreign = area.NewCase("Foreign");
            // Moving the case to another customer makes it a case the tenant's customer does not
            // own.
            foreign.customer = new Customer { loginName = UserArea.Unique("cust"), lastName = "Other" };
            area.Get<ICustomerManager>("customerManager").SaveCustomer(foreign.customer, null);
            area.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(foreign);
            area.Users.ActAs(area.Customer, new string[0]);
            // The customer acts with no rights but with the agent role as current role. Afterwards
            // the agent and its rights are restored for the rest of the test.
            area.Customer.currentRole = area.AgentRole;
            Assert.True(cases.CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(incident));
            Assert.False(cases.CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(foreign));
            area.Users.ActAs(area.Agent, IncidentArea.AgentRights);

            Case other = area.NewCase("Scanner");
            // ParentOf writes an entry on each side: ParentOf on the parent and ChildOf on the
            // child.
            cases.AddCaseCaseRelation(incident, other, CaseRelation.ParentOf);
            // Counted here with the cases in the reverse order of the add, and still 1.
            Assert.Equal(1, cases.GetNumberOfExistingRelations(other, incident));
            Assert.Contains("CaseHistory.ParentOf", area.History(incident));
            Assert.Contains("CaseHistory.ChildOf", area.History(other));
            // With a case given, the search lists only the case related to it, not the case itself
            // or the other tenant cases.
            DataTable related = cases.SearchDuplicateSupportCases(area.Agent, null, true, incident, "I", "problemTitle", "asc");
            Assert.Equal(new object[] { other.Id }, IncidentArea.Column(related, "tbSupportCaseID").ToArray());
            cases.DeleteCaseCaseRelation(incident, other);
            Assert.Equal(0, cases.GetNumberOfExistingRelations(incident, other));

            XmlDocument document = new XmlDocument();
            document.LoadXml("<caseTemplates><caseTemplate><displayname>Reset</displayname><title>Password reset " + area.Token + "</title>"
                             + "<description>Reset the password</description><state>Closed</state><category>" + area.Category.Id + "</category>"
                             + "<solution>Password was reset</solution></caseTemplate></caseTemplates>");
            ICaseTemplateManager templates = area.Get<ICaseTemplateManager>("caseTemplateManager");
            // The single key of the returned names is used as the list item's value when creating
            // the case.
            Dictionary<string, string> names = templates.GetCaseTemplates(new[] { document });
            Assert.True(templates.CreateCaseFromTemplate(new ListItem("Reset", names.Keys.Single()), area.Customer, new[] { document }));
            Case fromTemplate = cases.GetCaseByBoId(FindByTitle("Password reset " + area.Token));
            Assert.Equal(CaseStatus.Closed, fromTemplate.caseStatus);
            Assert.Equal(area.Priority.Id, fromTemplate.priority.Id);
            Assert.Equal("Password was reset", ((CaseSolution)area.Get<ICaseSolutionManager>("caseSolutionManager").GetCaseSolutionsByCase(fromTemplate)[0]).solutionText);
            // Three status-change entries are recorded for the template case, whose state is
            // Closed.
            Assert.Equal(3, area.History(fromTemplate).Count(_field => _field == "CaseHistory.Status"));
        }

        private string FindByTitle(string _title)
        {
            // With no case given, the search lists the incidents visible to the agent. Single
            // throws if the title is missing or appears more than once.
            DataTable found = cases.SearchDuplicateSupportCases(area.Agent, null, true, null, "I", null, null);
            return (string)found.Rows.Cast<DataRow>().Single(_row => (string)_row["problemTitle"] == _title)["boSupportCaseId"];
        }

        [Fact]
        public void CasesOfDifferentKindsCannotBeRelated()
        {
            Case incident = area.NewCase("Kind");
            // An unsaved case of another kind, marked by the discriminator "P", with the next id.
            Case problem = new Case { Id = incident.Id + 1, discriminator = "P" };
            // The relation is refused with InvalidCaseRelation and none is stored.
            Assert.Throws<InvalidCaseRelation>(() => cases.AddCaseCaseRelation(incident, problem, CaseRelation.RelatedTo));
            Assert.Equal(0, cases.GetNumberOfExistingRelations(incident, problem));
        }

        [Fact]
        public void UnknownBoIdIsAnEmptyResult()
        {
            Assert.Throws<EmptyResultDataAccessException>(() => cases.GetCaseByBoId(UserArea.Unique("none")));
        }

        [Fact]
        public void TemplateWithAnUnknownStateMakesNoCase()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<caseTemplates><caseTemplate><displayname>Bad</displayname><title>Bad " + area.Token + "</title><description>x</description>"
                             + "<state>Done</state><category>" + area.Category.Id + "</category></caseTemplate></caseTemplates>");
            // The unknown state "Done" makes creation return false, and the search confirms no
            // case with that title exists.
            Assert.False(area.Get<ICaseTemplateManager>("caseTemplateManager").CreateCaseFromTemplate(new ListItem("Bad", "0#0"), area.Customer, new[] { document }));
            Assert.DoesNotContain(cases.SearchDuplicateSupportCases(area.Agent, null, true, null, "I", null, null).Rows.Cast<DataRow>(),
                                  _row => (string)_row["problemTitle"] == "Bad " + area.Token);
        }

        [Fact]
        public void CaseTypesAreLinkedByBoId()
        {
            IPersistenceTemplate template = area.Get<IPersistenceTemplate>("persistenceTemplate");
            string boId = UserArea.Unique("type");
            // The type, the type template and the description share one bo id, which is what links
            // them.
            template.SaveObject(new CaseType { boCaseTypeId = boId });
            template.SaveObject(new CaseTypeTemplate { boCaseTypeTemplateId = boId, malfunction = true });
            template.SaveObject(new Description { boDescriptionId = boId, description = "Hardware", locale = area.Locale, mandator = area.Mandator });
            Case incident = area.NewCase("Typed");
            ICaseAndCaseTypeRelationManager relations = area.Get<ICaseAndCaseTypeRelationManager>("caseAndCaseTypeRelationManager");
            ICaseTypeTemplateManager types = area.Get<ICaseTypeTemplateManager>("caseTypeTemplateManager");

            relations.InsertCaseAndCaseTypeRelationByCaseTypeBoId(incident, boId);
            Assert.Equal(new object[] { boId }, IncidentArea.Column(types.FindCaseTypeTemplateBoIdsByCaseId(incident.Id), "boCaseTypeId").ToArray());
            Assert.True(((CaseTypeTemplate)types.GetCaseTypeTemplatesByBoIds(new ArrayList { boId })[0]).malfunction);
            DataRow described = types.FindCaseTypeTemplatesWithDescriptionsByLocale(area.Locale).Rows.Cast<DataRow>().Single(_row => (string)_row["boCaseTypeTemplateId"] == boId);
            Assert.Equal("Hardware", described["description"]);
            // Removing all relations empties the lookup by case id.
            relations.DeleteAllCaseTypeRelationsByCase(incident);
            Assert.Equal(0, types.FindCaseTypeTemplateBoIdsByCaseId(incident.Id).Rows.Count);
        }
    }

    /// <summary>
    /// J2: work an incident.
    /// </summary>
    [Collection("context")]
    public class IncidentWorkflowTests
    {
        private readonly IncidentArea area;
        private readonly ICaseManager cases;
        private readonly ICaseWorkflowManager workflow;

        public IncidentWorkflowTests(ContextFixture _fixture)
        {
            area = new IncidentArea(_fixture);
            cases = area.Get<ICaseManager>("caseManager");
            workflow = area.Get<ICaseWorkflowManager>("caseWorkflowManager");
        }

        [Fact]
        public void CaseIsAssignedMovedEscalatedClosedAndReopened()
        {
            MailServer.Start();
            Case incident = area.NewCase("Network");
            // With customer notifications on, creating the case sends exactly one external create
            // mail and logs it in the history.
            Assert.Single(area.Mails("incident.create.external"));
            Assert.Contains("CaseHistory.AutomaticMailToCustomer", area.History(incident));

            incident.user = area.Agent;
            workflow.SaveCase(incident);
            Assert.Equal(area.Agent.Id, area.Reload(incident).user.Id);
            Assert.Contains("CaseHistory.Assigned", area.History(incident));

            // Returns true for moving the case to the next level with the level-1 team given.
            Assert.True(area.Get<ICaseSupportTeamManager>("caseSupportTeamManager").CheckAndAssignSupportTeam(LevelChangeMode.Next, new List<SupportTeam> { area.Team }, incident));
            incident.supportLevel = area.Second;
            workflow.SaveCase(incident);
            Assert.Equal(area.Second.Id, area.Reload(incident).supportLevel.Id);
            Assert.Contains("CaseHistory.Level", area.History(incident));

            // Ninety minutes after the start the level 1 deadline (60) has passed, the level 2 one (120) not.
            incident.dateEscalationStart = DateTime.UtcNow.AddMinutes(-90);
            workflow.SaveCase(incident);
            Assert.Contains(cases.GetCasesMeetingRequirementsForLevel1Escalation(false, false).Cast<Case>(), _case => _case.Id == incident.Id);
            Assert.DoesNotContain(cases.GetCasesMeetingRequirementsForLevel2Escalation(false, false).Cast<Case>(), _case => _case.Id == incident.Id);
            // Sets the case's escalation level to 1; the history entry and the recipient mail are
            // then made by separate calls.
            cases.UpdateCasesMeetingRequirementsForLevel1Escalation(false, false);
            incident = area.Reload(incident);
            Assert.Equal(1, incident.escalationLevel);
            area.Get<ICaseHistoryEntryManager>("caseHistoryEntryManager").CreateCaseHistoryEntryOnCaseEscalated(incident, 1);
            Assert.True(area.Get<ICommunicationManager>("communicationManager").SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(incident).messageSent);
            Assert.Single(area.Mails("incident.escalate.tolevel.1"));

            // The first call takes a level-2 case down to level 1 and unassigns it. The second
            // call at level 1 closes it and sets dateClosed.
            workflow.CloseCaseOrSendToLowerLevel(incident);
            Assert.Equal(area.First.level, area.Reload(incident).supportLevel.level);
            Assert.Null(area.Reload(incident).user);
            workflow.CloseCaseOrSendToLowerLevel(incident);
            Case closed = area.Reload(incident);
            Assert.Equal(CaseStatus.Closed, closed.caseStatus);
            Assert.NotEqual(DateTime.MinValue, closed.dateClosed);
            Assert.Equal(new[] { "3", "Closed" }, new[] { LastStatusEntry(incident).changeText, LastStatusEntry(incident).changeTextFallback });

            // Reopening clears dateClosed back to MinValue and the escalation level back to 0.
            workflow.ReopenCase(closed, area.Agent);
            Case reopened = area.Reload(incident);
            Assert.Equal(CaseStatus.Open, reopened.caseStatus);
            Assert.Equal(DateTime.MinValue, reopened.dateClosed);
            Assert.Equal(0, reopened.escalationLevel);
            Assert.Equal("0", LastStatusEntry(incident).changeText);
        }

        private CaseHistoryEntry LastStatusEntry(Case _case)
        {
            // The status-change entries are taken in returned order, and the last one is used.
            return area.Get<ICaseHistoryEntryManager>("caseHistoryEntryManager").GetCaseHistoryEntriesOfTypeCaseStatusChangedByCase(_case).Cast<CaseHistoryEntry>().Last();
        }

        [Fact]
        public void ResponseTimeKeepsAnsweredCasesFromEscalating()
        {
            Case incident = area.NewCase("Answered");
            // 300 minutes back is past the 240-minute overdue threshold.
            incident.dateEscalationStart = DateTime.UtcNow.AddMinutes(-300);
            cases.SetFirstResponse(incident);
            workflow.SaveCase(incident);
            // Without the response filter the answered case is overdue. With true as the first
            // argument it is left out.
            Assert.Contains(cases.GetCasesMeetingRequirementsForOverdueEscalation(false, false).Cast<Case>(), _case => _case.Id == incident.Id);
            Assert.DoesNotContain(cases.GetCasesMeetingRequirementsForOverdueEscalation(true, false).Cast<Case>(), _case => _case.Id == incident.Id);
            Assert.Contains("CaseHistory.ResponseToCustomer", area.History(incident));
        }

        [Fact]
        public void ResumingFromOnHoldMovesTheEscalationStartByThePause()
        {
            Case incident = area.NewCase("Paused");
            incident.caseStatus = CaseStatus.OnHold;
            workflow.SaveCase(incident);
            // The escalation start is read after the case is put on hold.
            DateTime start = area.Reload(incident).dateEscalationStart;
            // Resuming reopens the case, moves the escalation start later and assigns the case to
            // the given user.
            workflow.ResumeEscalationForIncident(incident, area.Agent);
            Case resumed = area.Reload(incident);
            Assert.Equal(CaseStatus.Open, resumed.caseStatus);
            Assert.True(resumed.dateEscalationStart > start);
            Assert.Equal(area.Agent.Id, resumed.user.Id);
        }

        [Fact]
        public void PushingToThePoolUnassignsOnlyOpenCases()
        {
            Case open = area.NewCase("Open");
            open.user = area.Agent;
            workflow.SaveCase(open);
            Case done = area.NewCase("Done");
            done.user = area.Agent;
            done.caseStatus = CaseStatus.Closed;
            workflow.SaveCase(done);
            // Both cases are assigned to the agent, but only the open one is counted.
            Assert.Equal(1, cases.GetNumberOfAssignedCases(area.Agent, false));

            // Only open cases return to the pool; the closed case keeps its user.
            workflow.PushCasesBackToPoolForUser(area.Agent);
            Assert.Null(area.Reload(open).user);
            Assert.Equal(area.Agent.Id, area.Reload(done).user.Id);
            // One unassigned entry comes from creation and one from the push.
            Assert.Equal(2, area.History(open).Count(_field => _field == "CaseHistory.UnAssigned"));
        }
    }

    /// <summary>
    /// J3: the records of a case and their user lists.
    /// </summary>
    [Collection("context")]
    public class IncidentRecordsTests
    {
        private readonly IncidentArea area;

        public IncidentRecordsTests(ContextFixture _fixture)
        {
            area = new IncidentArea(_fixture);
        }

        private CaseAttachment Attachment(Case _case, string _extension, bool _isPrivate)
        {
            // Allows the extension before the attachment is built. Callers use a unique extension,
            // so filters from other tests do not interfere.
            IAttachmentFilterManager filters = area.Get<IAttachmentFilterManager>("attachmentFilterManager");
            filters.SaveAttachmentFilter(new AttachmentFilter { extension = _extension, isAllowed = true });
            byte[] content = Encoding.UTF8.GetBytes("log line");
            // The content is "log line" as UTF-8, 8 bytes, and size is set to that length.
            return new CaseAttachment { supportCase = _case, filename = "trace" + _extension, title = "Trace", content = content, size = content.Length, contentType = "text/plain", user = area.Agent, isPrivate = _isPrivate };
        }

        [Fact]
        public void NoteAttachmentSolutionInvoiceAndQuotationAreAddedAndListed()
        {
            MailServer.Start();
            Case incident = area.NewCase("Records");
            incident.ownerUser = area.Users.NewUser(new[] { area.AgentRole }, new SupportTeam[0]);
            incident.ownerUser.email = string.Empty;

            // The emoji is a character outside the basic plane; the note list below must return it
            // unchanged. sendToCustomer sends the external comment mail.
            CaseNote note = new CaseNote { supportCase = incident, noteText = "Called the customer \U0001F600", sendToCustomer = true };
            area.Get<ICaseNoteManager>("caseNoteManager").SaveCaseNote(note, true);
            Assert.Single(area.Mails("incident.comment.external"));
            DataTable notes = area.Get<ICaseNoteAndUserListManager>("caseNoteAndUserListManager").GetCaseNoteAndUserListAndOrderByDateCreated(incident);
            Assert.Equal(new object[] { "Called the customer \U0001F600" }, IncidentArea.Column(notes, "noteText").ToArray());
            Assert.Equal(area.Agent.lastName, notes.Rows[0]["lastName"]);

            string extension = "." + UserArea.Unique("x").ToLowerInvariant();
            CaseAttachment attachment = Attachment(incident, extension, false);
            area.Get<ICaseAttachmentManager>("caseAttachmentManager").SaveCaseAttachment(attachment);
            DataTable attachments = area.Get<ICaseAttachmentAndUserListManager>("caseAttachmentAndUserListManager").GetCaseAttachmentAndUserList(incident, "filename", "asc");
            Assert.Equal(new object[] { "trace" + extension }, IncidentArea.Column(attachments, "filename").ToArray());
            Assert.Equal("log line", Encoding.UTF8.GetString(area.Get<ICaseAttachmentManager>("caseAttachmentManager").GetCaseAttachmentByCaseAndBoId(incident, attachment.boAttachmentId).content));

            CaseSolution solution = new CaseSolution { supportCase = incident, solutionText = "Replaced the cable", user = area.Agent, sendToCustomer = true };
            // Solving to Messaged changes the case status and sends the external solution mail.
            area.Get<ICaseAndCaseSolutionManager>("caseAndCaseSolutionManager").SolveCase(solution, null, CaseStatus.Messaged);
            Assert.Equal(CaseStatus.Messaged, area.Reload(incident).caseStatus);
            Assert.Single(area.Mails("incident.solution.external"));
            DataTable solutions = area.Get<ICaseSolutionAndUserListManager>("caseSolutionAndUserListManager").GetCaseSolutionAndUserListByCase(incident);
            Assert.Equal(new object[] { "Replaced the cable" }, IncidentArea.Column(solutions, "solutionText").ToArray());

            CaseInvoice invoice = new CaseInvoice { supportCase = incident, user = area.Agent, amount = 49.5m, quantity = 1, serviceType = "Onsite" };
            area.Get<ICaseAndCaseInvoiceManager>("caseAndCaseInvoiceManager").SaveCaseAndCaseInvoice(incident, invoice);
            DataTable invoices = area.Get<ICaseInvoiceAndUserListManager>("caseInvoiceAndUserListManager").GetCaseInvoiceAndUserList(incident);
            Assert.Equal(49.5m, Convert.ToDecimal(invoices.Rows.Cast<DataRow>().Single()["amount"]));

            ICaseQuotationManager quotations = area.Get<ICaseQuotationManager>("caseQuotationManager");
            // With no quotation saved for the case yet, a new unsaved one is returned. After
            // saving, the same call returns the saved one.
            CaseQuotation quotation = quotations.GetCaseQuotationForCaseOrCreateIt(incident);
            Assert.False(quotation.isPersistent());
            quotation.customerName = area.Customer.lastName;
            quotations.SaveCaseQuotation(quotation);
            quotations.SaveCaseQuotationItem(new CaseQuotationItem { caseQuotation = quotation, partNumber = "CAB-1", quantity = 2, price = 5m, extendedPrice = 10m });
            CaseQuotation again = quotations.GetCaseQuotationForCaseOrCreateIt(incident);
            Assert.Equal(quotation.Id, again.Id);
            Assert.Equal("CAB-1", ((CaseQuotationItem)quotations.GetCaseQuotationItems(again)[0]).partNumber);

            DataTable course = area.Get<ICourseOfSolutionManager>("courseOfSolutionManager").LoadCaseCourseOfSolution(incident, "dateCreated", CourseOfSolutionIncludePrivate.None);
            // The course lists the problem description, comment, attachment and solution by
            // creation date, without the invoice or quotation.
            Assert.Equal(new object[] { "ProblemDescription", "Comment", "Attachment", "Solution" }, IncidentArea.Column(course, "type").ToArray());
            // Only note, attachment and quotation write an "Added" history entry.
            Assert.Equal(new[] { "CaseHistory.AddedNote", "CaseHistory.AddedAttachment", "CaseHistory.AddedQuotation" },
                         area.History(incident).Where(_field => _field.StartsWith("CaseHistory.Added")));
        }

        [Fact]
        public void PrivateRecordsAreListedOnlyWithTheirRight()
        {
            Case incident = area.NewCase("Private");
            area.Get<ICaseNoteManager>("caseNoteManager").SaveCaseNote(new CaseNote { supportCase = incident, noteText = "internal", isPrivate = true });
            area.Get<ICaseAttachmentManager>("caseAttachmentManager").SaveCaseAttachment(Attachment(incident, "." + UserArea.Unique("p").ToLowerInvariant(), true));
            ICourseOfSolutionManager course = area.Get<ICourseOfSolutionManager>("courseOfSolutionManager");

            // While the agent holds the private-display rights, the private note and private
            // attachment are both listed.
            Assert.Equal(1, area.Get<ICaseNoteAndUserListManager>("caseNoteAndUserListManager").GetCaseNoteAndUserListAndOrderByDateCreated(incident).Rows.Count);
            Assert.Equal(1, area.Get<ICaseAttachmentAndUserListManager>("caseAttachmentAndUserListManager").GetCaseAttachmentAndUserList(incident, null, null).Rows.Count);
            // With only comments included as private, the course holds the note but not the
            // private attachment.
            Assert.Equal(new object[] { "Comment" }, IncidentArea.Column(course.LoadCaseCourseOfSolutionWithoutProblemDescription(incident, 5, CourseOfSolutionIncludePrivate.Comment), "type").ToArray());

            // Acting as the agent without rights hides every private record.
            area.Users.ActAs(area.Agent);
            Assert.Equal(0, area.Get<ICaseNoteAndUserListManager>("caseNoteAndUserListManager").GetCaseNoteAndUserListAndOrderByDateCreated(incident).Rows.Count);
            Assert.Equal(0, area.Get<ICaseAttachmentAndUserListManager>("caseAttachmentAndUserListManager").GetCaseAttachmentAndUserList(incident, null, null).Rows.Count);
            Assert.Equal(0, course.LoadCaseCourseOfSolutionWithoutProblemDescription(incident, 0, CourseOfSolutionIncludePrivate.None).Rows.Count);
        }

        [Fact]
        public void DeletedRecordsLeaveAHistoryEntry()
        {
            Case incident = area.NewCase("Deleted");
            ICaseNoteManager notes = area.Get<ICaseNoteManager>("caseNoteManager");
            CaseNote note = new CaseNote { supportCase = incident, noteText = "typo" };
            notes.SaveCaseNote(note);
            // Deleting a note or an attachment leaves a removal entry in the case history.
            notes.DeleteCaseNote(note);
            ICaseAttachmentManager attachments = area.Get<ICaseAttachmentManager>("caseAttachmentManager");
            CaseAttachment attachment = Attachment(incident, "." + UserArea.Unique("d").ToLowerInvariant(), false);
            attachments.SaveCaseAttachment(attachment);
            attachments.DeleteCaseAttachment(attachment);

            Assert.Empty(notes.GetCaseNotesByCase(incident));
            Assert.Empty(attachments.GetCaseAttachmentsByCase(incident));
            Assert.Contains("CaseHistory.RemovedNote", area.History(incident));
            Assert.Contains("CaseHistory.RemovedAttachment", area.History(incident));
        }

        [Fact]
        public void PublicNoteReopensAMessagedCase()
        {
            Case incident = area.NewCase("Messaged");
            incident.caseStatus = CaseStatus.Messaged;
            area.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(incident);
            ICaseNoteManager notes = area.Get<ICaseNoteManager>("caseNoteManager");
            // A private note leaves a Messaged case as it is.
            notes.SaveCaseNote(new CaseNote { supportCase = incident, noteText = "internal", isPrivate = true });
            Assert.Equal(CaseStatus.Messaged, area.Reload(incident).caseStatus);
            // A public note sets the Messaged case back to Open.
            notes.SaveCaseNote(new CaseNote { supportCase = incident, noteText = "Still broken" });
            Assert.Equal(CaseStatus.Open, area.Reload(incident).caseStatus);
        }

        [Fact]
        public void CaseIsSolvedOnlyToSolvedOrMessaged()
        {
            Case incident = area.NewCase("Solve");
            CaseSolution solution = new CaseSolution { supportCase = incident, solutionText = "x", user = area.Agent };
            // Closed is not an accepted target status. The call throws ArgumentException, no
            // solution is saved and the status stays Open.
            Assert.Throws<ArgumentException>(() => area.Get<ICaseAndCaseSolutionManager>("caseAndCaseSolutionManager").SolveCase(solution, null, CaseStatus.Closed));
            Assert.Empty(area.Get<ICaseSolutionManager>("caseSolutionManager").GetCaseSolutionsByCase(incident));
            Assert.Equal(CaseStatus.Open, area.Reload(incident).caseStatus);
        }
    }
}
