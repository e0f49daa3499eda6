/*
 * Exercises the problem services through xUnit facts that share the "context" collection fixture.
 * Each test builds an IncidentArea, makes its agent act with the problem rights, and drives
 * IProblemWorkflowManager and IProblemManager resolved from the area by name. NewProblem persists
 * a problem through the workflow, optionally linked to a calling incident, so that most tests
 * start from a stored problem. Actions returns the follow-up action names the workflow computes
 * from a problem's status, the acting rights and whether configuration items are present. Tests
 * change status, save, reload through GetProblemById and then assert on stored state, history
 * entries, linked incidents, articles, searches and exports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J5: problems opened from incidents, worked through their workflow and linked to articles.
    /// </summary>
    [Collection("context")]
    public class ProblemTests
    {
        /// <summary>
        /// These are the rights handed to ActAs for the agent, and every follow-up action list
        /// asserted below is computed with them in force. Problem.Assign.Takeover is not among
        /// them; it is granted inside the action test to show what it adds.
        /// </summary>
        private static readonly string[] problemRights = { "Problem.Assign", "Problem.Create", "Problem.Solve", "Problem.Reject", "Problem.Reopen", "Problem.Close", "Problem.Escalation.Toggle", "KBA.Create" };
        private readonly IncidentArea area;
        private readonly IProblemManager problems;
        private readonly IProblemWorkflowManager workflow;

        public ProblemTests(ContextFixture _fixture)
        {
            MailServer.Start();
            area = new IncidentArea(_fixture);
            // The agent acts with exactly these rights for each service call that follows, until a
            // test calls ActAs again.
            area.Users.ActAs(area.Agent, problemRights);
            // Both managers are resolved by name once per test instance and then used by every
            // test method.
            problems = area.Get<IProblemManager>("problemManager");
            workflow = area.Get<IProblemWorkflowManager>("problemWorkflowManager");
        }

        /// <summary>
        /// Builds an open problem that is created by the agent, assigned to the agent and given a
        /// title from UserArea.Unique. It is saved through SaveProblemWorkflow rather than
        /// SaveProblem, because the workflow call is what links the calling case. Passing null
        /// creates a problem with no incident.
        /// </summary>
        private Problem NewProblem(Case _callerCase)
        {
            Problem problem = new Problem
            {
                problemTitle = UserArea.Unique("Problem "), problemDescription = "Printers jam", supportCategory = area.Category, priority = area.Priority, supportLevel = area.First,
                supportLocale = area.Locale, createdByUser = area.Agent, user = area.Agent, caseStatus = ProblemStatus.Open
            };
            // Passes no case type ids, an empty string and null. The _callerCase argument is what
            // puts the new problem among the incident's associated problems, as the first test
            // checks.
            workflow.SaveProblemWorkflow(problem, new string[0], _callerCase, string.Empty, null);
            return problem;
        }

        private string[] Actions(Problem _problem, bool _hasConfigurationItems)
        {
            // The second argument is always false here; the action test passes true directly for
            // its takeover checks. The result is a non-generic collection, so it is cast to string
            // and copied to an array for the ordered equality asserts.
            return workflow.GetFollowUpActions(_problem, false, _hasConfigurationItems).Cast<string>().ToArray();
        }

        /// <summary>
        /// Traces a problem from its creation out of an incident to its closure. While the problem
        /// is unclosed, VerifyCaseClosable refuses the incident. A known-error article is created
        /// first, escalation is suspended and resumed, and the problem is solved and then closed.
        /// Afterwards the incident has no unclosed problems and the article is found closed as
        /// well.
        /// </summary>
        [Fact]
        public void J5_AProblemOpenedFromAnIncidentIsWorkedClosedAndLinkedToAnArticle()
        {
            Case incident = area.NewCase("Printer");
            Problem problem = NewProblem(incident);
            // GetProblemByBoId must return a problem whose business id equals the database id as
            // text, so saving sets boSupportCaseId from Id.
            Assert.Equal(problem.Id.ToString(), problems.GetProblemByBoId(problem.boSupportCaseId).boSupportCaseId);
            Assert.Equal(new[] { incident.Id }, area.Get<ICaseManager>("caseManager").GetAssociatedIncidentsByProblem(problem).Cast<Case>().Select(_case => _case.Id));
            Assert.Equal(1, problems.GetNumberOfUnclosedProblemsByCase(incident));
            // With one unclosed problem linked, closing the incident is refused with
            // ProblemsNotClosedException.
            Assert.Throws<ProblemsNotClosedException>(() => area.Get<ICaseWorkflowManager>("caseWorkflowManager").VerifyCaseClosable(incident));
            // The article is created while the problem is still open. Its Closed status, asserted
            // at the end, follows from closing the problem; nothing is done to the article
            // directly.
            KnowledgeBaseArticle knownError = area.Get<IKnowledgeBaseArticleManager>("knowledgeBaseArticleManager").CreateAndSaveKbaFromSupportCase(problem);

            Assert.Contains("SuspendEscalationAction", Actions(problem, true));
            workflow.SuspendProblem(problem);
            // The problem is reloaded before its actions are read, so the suspension is checked
            // from stored state rather than from the in-memory object.
            Assert.Contains("ResumeEscalationAction", Actions(problems.GetProblemById(problem.Id), true));
            workflow.ResumeProblem(problem);
            // Solving is done by setting the status and saving directly, not through a workflow
            // call. CloseProblemAction is then offered because the status is Solved.
            problem.caseStatus = ProblemStatus.Solved;
            problems.SaveProblem(problem);
            Assert.Contains("CloseProblemAction", Actions(problems.GetProblemById(problem.Id), true));
            workflow.CloseProblem(problem, "fixed");

            Problem closed = problems.GetProblemById(problem.Id);
            Assert.Equal(ProblemStatus.Closed, closed.caseStatus);
            // Only the last status-changed history entry is compared, so the entries written by
            // earlier transitions do not affect the check.
            Assert.Equal("Closed", area.Get<ICaseHistoryEntryManager>("caseHistoryEntryManager").GetCaseHistoryEntriesOfTypeCaseStatusChangedByCase(closed).Cast<CaseHistoryEntry>().Last().changeTextFallback);
            // DateTime.MinValue is the value an unset closing date would compare equal to.
            Assert.NotEqual(DateTime.MinValue, closed.dateClosed);
            Assert.Equal(0, problems.GetNumberOfUnclosedProblemsByCase(incident));
            KnowledgeBaseArticle article = area.Get<IKnowledgeBaseArticleManager>("knowledgeBaseArticleManager").GetKnowledgeBaseArticleById(knownError.Id);
            Assert.Equal(KnowledgeBaseArticleType.KnownError, article.discriminator);
            Assert.Equal(KnowledgeBaseArticleStatus.Closed, article.status);
            IProblemAndKnowledgeBaseArticleListManager lists = area.Get<IProblemAndKnowledgeBaseArticleListManager>("problemAndKnowledgeBaseArticleListManager");
            // SelectMany flattens each row into its type and then its id, so a whole list is
            // compared in one assert. The incident's list holds exactly the problem, and the
            // problem's list holds exactly the article.
            Assert.Equal(new object[] { "Problem", problem.Id }, lists.GetProblemAndKnowledgeBaseArticleListByCase(incident).Rows.Cast<DataRow>().SelectMany(_row => new[] { _row["type"], _row["id"] }));
            Assert.Equal(new object[] { "KBA", article.Id }, lists.GetProblemAndKnowledgeBaseArticleListByCase(problem).Rows.Cast<DataRow>().SelectMany(_row => new[] { _row["type"], _row["id"] }));
        }

        [Fact]
        public void TheActionsFollowStatusRightsAndItems_AnOpenRequestForChangeWithholdsClosing()
        {
            // This problem is never saved. With the agent assigned and no configuration items, it
            // offers only cancel and assign-to-me.
            Problem fresh = new Problem { caseStatus = ProblemStatus.Open, supportCategory = area.Category, user = area.Agent };
            Assert.Equal(new[] { "CancelAction", "SaveAndAssignToMeAction" }, Actions(fresh, false));
            Problem problem = NewProblem(null);
            // Once the problem is saved, the same flags give only CancelAction. With configuration
            // items present the full ordered list appears, so the second flag decides most of the
            // actions.
            Assert.Equal(new[] { "CancelAction" }, Actions(problem, false));
            Assert.Equal(new[] { "CancelAction", "PushToPoolAction", "SaveAndAssignToMeAction", "CreateProblemAction", "SolveProblemAction", "RejectProblemAction",
                                 "SuspendEscalationAction", "CreateKBAFromProblemAction" }, Actions(problem, true));

            problem.caseStatus = ProblemStatus.Solved;
            problems.SaveProblem(problem);
            Assert.Contains("CloseProblemAction", Actions(problem, true));
            // Saving a request for change whose Case is this solved problem removes
            // CloseProblemAction, although the status is unchanged.
            area.Get<IRequestForChangeManager>("requestForChangeManager").SaveRequestForChange(new RequestForChange
            {
                title = UserArea.Unique("RfC "), Case = problem, mandator = area.Mandator, createdByUser = area.Agent, processorUser = area.Agent
            });
            Assert.DoesNotContain("CloseProblemAction", Actions(problem, true));

            // The status changes from here on are not saved, so the actions are computed from the
            // object passed in.
            problem.caseStatus = ProblemStatus.Deleted;
            Assert.Equal(new[] { "CancelAction", "PushToPoolAction" }, Actions(problem, true));
            // For caseStatus 42 the call is expected to throw exactly Exception, because
            // Assert.Throws does not accept subclasses.
            problem.caseStatus = 42;
            Assert.Throws<Exception>(() => Actions(problem, true));

            // The problem is assigned to another new agent and the second argument is true, which
            // leaves only CancelAction. Once the acting user gains Problem.Assign.Takeover,
            // AssignToMeFromReadOnly is added. It disappears again when the problem's category
            // belongs to another mandator.
            problem.user = area.Users.NewUser(new[] { area.AgentRole }, new SupportTeam[0]);
            Assert.Equal(new[] { "CancelAction" }, workflow.GetFollowUpActions(problem, true, true).Cast<string>());
            area.Users.ActAs(area.Agent, "Problem.Assign.Takeover");
            Assert.Equal(new[] { "CancelAction", "AssignToMeFromReadOnly" }, workflow.GetFollowUpActions(problem, true, true).Cast<string>());
            problem.supportCategory = new SupportCategory { mandator = area.Users.NewMandator() };
            Assert.Equal(new[] { "CancelAction" }, workflow.GetFollowUpActions(problem, true, true).Cast<string>());
        }

        [Fact]
        public void RejectingReopensTheIncidentsAndUnassignsTheProblem_ReopeningAssignsItToTheCurrentUser()
        {
            Case incident = area.NewCase("Scanner");
            Problem problem = NewProblem(incident);
            // A second problem is also linked to the incident; rejecting the first one still
            // reopens the solved incident.
            NewProblem(incident);
            // The incident is reloaded so that the Solved status is saved onto the stored
            // incident, not onto the copy made before the problems were linked.
            incident = area.Reload(incident);
            incident.caseStatus = CaseStatus.Solved;
            area.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(incident);

            // RejectProblem sets the status to Rejected, clears the assignee, reopens the solved
            // incident and writes a rejection history entry to it.
            workflow.RejectProblem(problem, "not a problem");

            Problem rejected = problems.GetProblemById(problem.Id);
            Assert.Equal(ProblemStatus.Rejected, rejected.caseStatus);
            Assert.Null(rejected.user);
            Assert.Equal(CaseStatus.Open, area.Reload(incident).caseStatus);
            Assert.Contains("CaseHistory.Rejected", area.History(incident));
            // A rejected problem offers reopening and closing in this order.
            Assert.Equal(new[] { "CancelAction", "ReopenProblemAction", "CloseProblemAction" }, Actions(rejected, true));

            // ReopenProblem receives the unassigned problem and assigns it to the acting agent.
            workflow.ReopenProblem(rejected);
            Problem reopened = problems.GetProblemById(problem.Id);
            Assert.Equal(ProblemStatus.Open, reopened.caseStatus);
            Assert.Equal(area.Agent.Id, reopened.user.Id);
        }

        [Fact]
        public void AnIncidentIsLinkedOnlyOnce_DeletingKeepsTheRow_PushingBackUnassignsAllOfTheUser()
        {
            Case incident = area.NewCase("Mouse");
            Problem problem = NewProblem(incident);
            // Saving the workflow a second time with the same incident adds no second link, so the
            // incident is still returned once.
            workflow.SaveProblemWorkflow(problem, new string[0], incident, string.Empty, null);
            Assert.Single(area.Get<ICaseManager>("caseManager").GetAssociatedIncidentsByProblem(problem).Cast<Case>());

            User worker = area.Users.NewUser(new[] { area.AgentRole }, new SupportTeam[0]);
            worker.currentRole = area.AgentRole;
            Problem second = NewProblem(null);
            problem.user = worker;
            second.user = worker;
            problems.SaveProblem(problem);
            problems.SaveProblem(second);
            // Both problems are saved with the new worker as assignee, so the count is 2 before
            // the push.
            Assert.Equal(2, problems.GetNumberOfAssignedProblems(worker));

            // PushProblemsBackToPoolForUser unassigns every problem of the worker, so the count
            // falls from 2 to 0.
            workflow.PushProblemsBackToPoolForUser(worker);
            Assert.Equal(0, problems.GetNumberOfAssignedProblems(worker));
            Assert.Null(problems.GetProblemById(second.Id).user);

            // DeleteProblem sets the status to Deleted and leaves the problem loadable by id.
            workflow.DeleteProblem(second);
            Assert.Equal(ProblemStatus.Deleted, problems.GetProblemById(second.Id).caseStatus);
        }

        [Fact]
        public void TheSearchesFindThePoolTheUsersProblemsAndKeywords()
        {
            // A unique keyword separates these problems from any others. One problem has it in the
            // description and stays assigned; the other has it in the title and is unassigned.
            string word = UserArea.Unique("Toner");
            Problem mine = NewProblem(null);
            mine.problemDescription = "Empty " + word;
            problems.SaveProblem(mine);
            Problem pooled = NewProblem(null);
            pooled.user = null;
            pooled.problemTitle = word + " pooled";
            problems.SaveProblem(pooled);

            // This is a factory rather than a single object, so each search gets fresh params, and
            // changing one of them leaves the others untouched.
            Func<SupportCaseSearchParams> filters = () => new SupportCaseSearchParams { KeyWord = word, User = area.Agent, SupportCategoryList = new ArrayList { area.Category } };
            // Without IncludeAssignedProblems, the pool search returns only the unassigned
            // problem.
            Assert.Equal(new object[] { pooled.Id }, IncidentArea.Column(problems.SearchProblemsForProblemPool(filters()), "tbSupportCase_ID").ToArray());
            SupportCaseSearchParams both = filters();
            both.IncludeAssignedProblems = true;
            // Sorting by the id column fixes the expected order as mine and then pooled.
            both.SortColumn = "tbSupportCase_ID";
            Assert.Equal(new object[] { mine.Id, pooled.Id }, IncidentArea.Column(problems.SearchProblemsForProblemPool(both), "tbSupportCase_ID").ToArray());
            Assert.Equal(new object[] { mine.Id }, IncidentArea.Column(problems.SearchProblemsAssignedToUser(filters()), "tbSupportCase_ID").ToArray());
            SupportCaseSearchParams other = filters();
            // With -1 as the only category entry, the search for assigned problems finds no rows.
            other.SupportCategoryList = new ArrayList { -1L };
            Assert.Equal(0, problems.SearchProblemsAssignedToUser(other).Rows.Count);
        }

        [Fact]
        public void AnExternalTicketUpdatesOnlyAnUnassignedProblem()
        {
            Problem problem = NewProblem(null);
            log4net.ILog log = log4net.LogManager.GetLogger(typeof(ProblemTests));
            // The timestamp is passed as text in the current culture's default date format.
            string now = DateTime.UtcNow.ToString();
            // While the problem is assigned, the update is refused with a message text, not an
            // exception. An id that is not a problem id gives an error text instead.
            Assert.StartsWith("Problem is being edited", workflow.UpdateTicket(problem.Id.ToString(), "TK", "X2", "log", "Open", "N", "1", now, log));
            Assert.StartsWith("Error loading Problem", workflow.UpdateTicket("none", "TK", "X2", "log", "Open", "N", "1", now, log));

            problem.user = null;
            problems.SaveProblem(problem);
            // Once the problem is unassigned, the update returns an empty string. The padded
            // action log and status are stored trimmed, and a history entry is written.
            Assert.Equal(string.Empty, workflow.UpdateTicket(problem.Id.ToString(), "TK", "X2", " log ", " Pending ", "N", "1", now, log));
            Problem updated = problems.GetProblemById(problem.Id);
            Assert.Equal("Pending", updated.ExternalLastStatus);
            Assert.Equal("log", updated.ExternalActionLog);
            Assert.Contains("CaseHistory.Webservice.Remedy.Problem", area.History(problem));
        }

        [Fact]
        public void TheExportAndTheListOfLoggedOutUsersHoldTheProblems_8DNeedsItemsAndAnEightDCaseType()
        {
            Problem problem = NewProblem(null);
            // The window of an hour on either side of now brackets the problem just created, and
            // the export for the area's category holds only that problem.
            DataTable export = problems.GetRawDataExportProblems(area.Category, new ArrayList { area.Category.Id }, false, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1),
                                                                 "problemTitle", "ASC", false, area.Mandator);
            Assert.Equal(new object[] { problem.Id }, IncidentArea.Column(export, "tbSupportCase_ID").ToArray());
            // The id list names users to leave out. With an empty list the agent's problem is
            // included; with the agent's id in the list it is not.
            Assert.Contains(problems.GetAssignedProblemsOfLoggedOutUsers(new List<long>()).Cast<Problem>(), _problem => _problem.Id == problem.Id);
            Assert.DoesNotContain(problems.GetAssignedProblemsOfLoggedOutUsers(new List<long> { area.Agent.Id }).Cast<Problem>(), _problem => _problem.Id == problem.Id);

            // With nothing attached the check is false. It stays false after a case type whose
            // template has eightDReport set is attached through SaveProblemWorkflow. It turns true
            // only once a configuration item is also linked to the problem.
            Assert.False(problems.DoesProblemContainEightDReportRelevantConfigurationItems(problem));
            IPersistenceTemplate template = area.Get<IPersistenceTemplate>("persistenceTemplate");
            string type = UserArea.Unique("Type");
            template.SaveObject(new CaseType { boCaseTypeId = type });
            template.SaveObject(new CaseTypeTemplate { boCaseTypeTemplateId = type, eightDReport = true });
            workflow.SaveProblemWorkflow(problem, new[] { type }, null, string.Empty, null);
            Assert.False(problems.DoesProblemContainEightDReportRelevantConfigurationItems(problem));
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "Printer", status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            area.Get<ISupportCaseConfigurationItemManager>("supportCaseConfigurationItemManager").Save(new SupportCaseConfigurationItem { ConfigurationItem = item, SupportCase = problem });
            Assert.True(problems.DoesProblemContainEightDReportRelevantConfigurationItems(problem));
        }
    }
}
