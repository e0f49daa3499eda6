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
        public readonly string Token = UserArea.Unique("T");
        public readonly Mandator Mandator;
        public readonly Locale Locale;
        public readonly Role AgentRole;
        public readonly SupportTeam Team;
        public readonly User Agent;
        public readonly CasePriority Priority;
        public readonly SupportCategory Category;
        public readonly Customer Customer;
        public readonly SupportLevel First, Second;

        public static readonly string[] AgentRights = { "Case.Display.Private", "Case.Comment.Display.Private", "Case.Attachment.Display.Private" };

        public IncidentArea(ContextFixture _fixture)
        {
            Users = new UserArea(_fixture);
            IPersistenceTemplate template = Get<IPersistenceTemplate>("persistenceTemplate");
            Locale = new Locale { boLocaleId = UserArea.Unique("L") };
            template.SaveObject(Locale);
            Mandator = new Mandator { boMandatorId = UserArea.Unique("M"), description = "Incidents", IncidentPrefix = "IN", defaultLocale = Locale };
            Get<IMandatorManager>("mandatorManager").SaveMandator(Mandator);
            AgentRole = Users.NewRole(Mandator, false);
            Team = Users.NewTeam(Mandator);
            Agent = Users.NewUser(new[] { AgentRole }, new[] { Team });
            Users.ActAs(Agent, AgentRights);

            IMessageTemplateManager templates = Get<IMessageTemplateManager>("messageTemplateManager");
            foreach (string name in new[] { "incident.create.external", "incident.create.internal", "incident.close", "incident.comment.external", "incident.comment.internal",
                                            "incident.attachment", "incident.solution.external", "incident.solution.internal" })
            {
                templates.SaveMessageTemplate(new MessageTemplate { boMessageTemplateId = name }, new Description { locale = Locale, description = name + " " + Token },
                                              new Description { locale = Locale, description = "Body of " + name }, name);
            }

            CasePriorityGroup group = new CasePriorityGroup { boPriorityGroupId = UserArea.Unique("G"), mandator = Mandator };
            template.SaveObject(group);
            Priority = new CasePriority { boPriorityId = UserArea.Unique("P"), isDefault = true, priorityGroup = group, escalationLevel1Threshold = 60, escalationLevel2Threshold = 120, overdueThreshold = 240 };
            template.SaveObject(Priority);
            Category = new SupportCategory
            {
                boSupportCategoryId = UserArea.Unique("C"), mandator = Mandator, priorityGroup = group, createCases = true, enableEscalation = true,
                sendCustomerEmailNotifications = true, emailSenderAddress = "support@example.org", escalationLevel1RecipientList = "escalation@example.org"
            };
            Get<ISupportCategoryManager>("supportCategoryManager").SaveCategoryAndUpateHierarchyLevel(Category);
            Customer = new Customer { loginName = UserArea.Unique("cust"), firstName = "Cora", lastName = UserArea.Unique("Kunde"), email = UserArea.Unique("c") + "@example.org", emailNotification = true, locale = Locale };
            Get<ICustomerManager>("customerManager").SaveCustomer(Customer, null);
            First = Level(1);
            Second = Level(2);
        }

        public T Get<T>(string _name)
        {
            return Users.Get<T>(_name);
        }

        /// <summary>
        /// The shared support level with the number, made if there is none.
        /// </summary>
        private SupportLevel Level(int _level)
        {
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

        public Case Reload(Case _case)
        {
            return Get<ICaseManager>("caseManager").GetCaseById(_case.Id);
        }

        /// <summary>
        /// The fields of the case's history entries, oldest first.
        /// </summary>
        public List<string> History(Case _case)
        {
            DataTable entries = Get<ICaseHistoryEntryAndUserListManager>("caseHistoryEntryAndUserListManager").GetCaseHistoryEntryAndUserListAndOrderByDateCreated(_case);
            return entries.Rows.Cast<DataRow>().Select(_row => (string)_row["field"]).ToList();
        }

        public static List<object> Column(DataTable _table, string _column)
        {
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
            Assert.Equal("IN" + incident.Id, incident.boSupportCaseId);
            Case loaded = cases.GetCaseById(incident.Id);
            Assert.Equal(incident.problemTitle, loaded.problemTitle);
            Assert.Equal(area.Customer.Id, loaded.customer.Id);
            Assert.Equal(incident.Id, cases.GetCaseByBoId(incident.boSupportCaseId).Id);
            Assert.Equal(new[] { "CaseHistory.Created", "CaseHistory.Category", "CaseHistory.Priority", "CaseHistory.UnAssigned" },
                         area.History(incident).Where(_field => _field != "CaseHistory.AutomaticMailToCustomer" && _field != "CaseHistory.Level"));

            // The customer finds it among the incidents of the my-incidents search.
            area.Users.ActAs(area.Customer, new string[0]);
            area.Customer.currentRole = area.AgentRole;
            Assert.True(cases.CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(incident));
            area.Users.ActAs(area.Agent, IncidentArea.AgentRights);

            Case other = area.NewCase("Scanner");
            cases.AddCaseCaseRelation(incident, other, CaseRelation.ParentOf);
            Assert.Equal(1, cases.GetNumberOfExistingRelations(other, incident));
            Assert.Contains("CaseHistory.ParentOf", area.History(incident));
            Assert.Contains("CaseHistory.ChildOf", area.History(other));
            DataTable related = cases.SearchDuplicateSupportCases(area.Agent, null, true, incident, "I", "problemTitle", "asc");
            Assert.Equal(new object[] { other.Id }, IncidentArea.Column(related, "tbSupportCaseID").ToArray());
            cases.DeleteCaseCaseRelation(incident, other);
            Assert.Equal(0, cases.GetNumberOfExistingRelations(incident, other));

            XmlDocument document = new XmlDocument();
            document.LoadXml("<caseTemplates><caseTemplate><displayname>Reset</displayname><title>Password reset " + area.Token + "</title>"
                             + "<description>Reset the password</description><state>Closed</state><category>" + area.Category.Id + "</category>"
                             + "<solution>Password was reset</solution></caseTemplate></caseTemplates>");
            ICaseTemplateManager templates = area.Get<ICaseTemplateManager>("caseTemplateManager");
            Dictionary<string, string> names = templates.GetCaseTemplates(new[] { document });
            Assert.True(templates.CreateCaseFromTemplate(new ListItem("Reset", names.Keys.Single()), area.Customer, new[] { document }));
            Case fromTemplate = cases.GetCaseByBoId(FindByTitle("Password reset " + area.Token));
            Assert.Equal(CaseStatus.Closed, fromTemplate.caseStatus);
            Assert.Equal(area.Priority.Id, fromTemplate.priority.Id);
            Assert.Equal("Password was reset", ((CaseSolution)area.Get<ICaseSolutionManager>("caseSolutionManager").GetCaseSolutionsByCase(fromTemplate)[0]).solutionText);
            Assert.Equal(3, area.History(fromTemplate).Count(_field => _field == "CaseHistory.Status"));
        }

        private string FindByTitle(string _title)
        {
            DataTable found = cases.SearchDuplicateSupportCases(area.Agent, null, true, null, "I", null, null);
            return (string)found.Rows.Cast<DataRow>().Single(_row => (string)_row["problemTitle"] == _title)["boSupportCaseId"];
        }

        [Fact]
        public void CasesOfDifferentKindsCannotBeRelated()
        {
            Case incident = area.NewCase("Kind");
            Case problem = new Case { Id = incident.Id + 1, discriminator = "P" };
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
            Assert.False(area.Get<ICaseTemplateManager>("caseTemplateManager").CreateCaseFromTemplate(new ListItem("Bad", "0#0"), area.Customer, new[] { document }));
            Assert.DoesNotContain(cases.SearchDuplicateSupportCases(area.Agent, null, true, null, "I", null, null).Rows.Cast<DataRow>(),
                                  _row => (string)_row["problemTitle"] == "Bad " + area.Token);
        }

        [Fact]
        public void CaseTypesAreLinkedByBoId()
        {
            IPersistenceTemplate template = area.Get<IPersistenceTemplate>("persistenceTemplate");
            string boId = UserArea.Unique("type");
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
            relations.DeleteAllCaseTypeRelationsByCase(incident);
            Assert.Equal(0, types.FindCaseTypeTemplateBoIdsByCaseId(incident.Id).Rows.Count);
        }
    }
}
