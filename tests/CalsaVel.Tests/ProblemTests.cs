using System;
using System.Collections;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J5: problems opened from incidents, worked through their workflow and linked to articles.
    /// </summary>
    [Collection("context")]
    public class ProblemTests
    {
        private static readonly string[] problemRights = { "Problem.Assign", "Problem.Create", "Problem.Solve", "Problem.Reject", "Problem.Reopen", "Problem.Close", "Problem.Escalation.Toggle", "KBA.Create" };
        private readonly IncidentArea area;
        private readonly IProblemManager problems;
        private readonly IProblemWorkflowManager workflow;

        public ProblemTests(ContextFixture _fixture)
        {
            MailServer.Start();
            area = new IncidentArea(_fixture);
            area.Users.ActAs(area.Agent, problemRights);
            problems = area.Get<IProblemManager>("problemManager");
            workflow = area.Get<IProblemWorkflowManager>("problemWorkflowManager");
        }

        private Problem NewProblem(Case _callerCase)
        {
            Problem problem = new Problem
            {
                problemTitle = UserArea.Unique("Problem "), problemDescription = "Printers jam", supportCategory = area.Category, priority = area.Priority, supportLevel = area.First,
                supportLocale = area.Locale, createdByUser = area.Agent, user = area.Agent, caseStatus = ProblemStatus.Open
            };
            workflow.SaveProblemWorkflow(problem, new string[0], _callerCase, string.Empty, null);
            return problem;
        }

        private string[] Actions(Problem _problem, bool _hasConfigurationItems)
        {
            return workflow.GetFollowUpActions(_problem, false, _hasConfigurationItems).Cast<string>().ToArray();
        }

        [Fact]
        public void J5_AProblemOpenedFromAnIncidentIsWorkedClosedAndLinkedToAnArticle()
        {
            Case incident = area.NewCase("Printer");
            Problem problem = NewProblem(incident);
            Assert.Equal(problem.Id.ToString(), problems.GetProblemByBoId(problem.boSupportCaseId).boSupportCaseId);
            Assert.Equal(new[] { incident.Id }, area.Get<ICaseManager>("caseManager").GetAssociatedIncidentsByProblem(problem).Cast<Case>().Select(_case => _case.Id));
            Assert.Equal(1, problems.GetNumberOfUnclosedProblemsByCase(incident));
            Assert.Throws<ProblemsNotClosedException>(() => area.Get<ICaseWorkflowManager>("caseWorkflowManager").VerifyCaseClosable(incident));
            KnowledgeBaseArticle knownError = area.Get<IKnowledgeBaseArticleManager>("knowledgeBaseArticleManager").CreateAndSaveKbaFromSupportCase(problem);

            Assert.Contains("SuspendEscalationAction", Actions(problem, true));
            workflow.SuspendProblem(problem);
            Assert.Contains("ResumeEscalationAction", Actions(problems.GetProblemById(problem.Id), true));
            workflow.ResumeProblem(problem);
            problem.caseStatus = ProblemStatus.Solved;
            problems.SaveProblem(problem);
            Assert.Contains("CloseProblemAction", Actions(problems.GetProblemById(problem.Id), true));
            workflow.CloseProblem(problem, "fixed");

            Problem closed = problems.GetProblemById(problem.Id);
            Assert.Equal(ProblemStatus.Closed, closed.caseStatus);
            Assert.NotEqual(DateTime.MinValue, closed.dateClosed);
            Assert.Equal(0, problems.GetNumberOfUnclosedProblemsByCase(incident));
            KnowledgeBaseArticle article = area.Get<IKnowledgeBaseArticleManager>("knowledgeBaseArticleManager").GetKnowledgeBaseArticleById(knownError.Id);
            Assert.Equal(KnowledgeBaseArticleType.KnownError, article.discriminator);
            Assert.Equal(KnowledgeBaseArticleStatus.Closed, article.status);
            IProblemAndKnowledgeBaseArticleListManager lists = area.Get<IProblemAndKnowledgeBaseArticleListManager>("problemAndKnowledgeBaseArticleListManager");
            Assert.Equal(new object[] { "Problem", problem.Id }, lists.GetProblemAndKnowledgeBaseArticleListByCase(incident).Rows.Cast<DataRow>().SelectMany(_row => new[] { _row["type"], _row["id"] }));
            Assert.Equal(new object[] { "KBA", article.Id }, lists.GetProblemAndKnowledgeBaseArticleListByCase(problem).Rows.Cast<DataRow>().SelectMany(_row => new[] { _row["type"], _row["id"] }));
        }
    }
}
