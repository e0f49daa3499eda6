/*
 * Checks 8D reports kept for cases: creation from a case, the team, measures and their escalation
 * dates, attachments passing the extension filter, completion and reopening, and the history these
 * steps leave. A TaskArea built per test supplies the case, agent, mandator, start date and a mail
 * area. The constructor adds the mail template for a change of responsible, so creating a report
 * sends a mail that is checked through MailServer. Here reports are created with
 * CreateAndSaveEightDReportByCase and read back by case. Measures are saved through the measure
 * manager, which derives their escalation dates, and history is read as a DataTable and compared
 * by its field column.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using CalsaVel.Domain;
using CalsaVel.Service;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J17: 8D reports with measures, team, attachments, configuration items and history.
    /// </summary>
    [Collection("context")]
    public class EightDReportTests
    {
        private readonly TaskArea area;
        private readonly IEightDReportManager reports;
        private readonly IEightDReportMeasureManager measures;

        public EightDReportTests(ContextFixture _fixture)
        {
            area = new TaskArea(_fixture);
            reports = area.Get<IEightDReportManager>("eightDReportManager");
            measures = area.Get<IEightDReportMeasureManager>("eightDReportMeasureManager");
            // This template is in the mail area's locale; its subject becomes "8D " plus the
            // report title, which J17 checks.
            area.Mail.NewTemplate("8DReport.ChangeResponsible", "8D [DATA:Title]", "[DATA:Description]", true, area.Mail.Locale);
        }

        private User NewUser()
        {
            // Login, last name and address are unique, so mails can be told apart per test; the
            // locale matches the mail templates.
            User user = new User { loginName = UserArea.Unique("qm"), firstName = "Quinn", lastName = UserArea.Unique("Meyer"), email = UserArea.Unique("qm") + "@example.org",
                                   locale = area.Mail.Locale, currentRole = area.Mail.Role };
            // The user is saved with the mail area's role as its only role.
            area.Get<IUserManager>("userManager").SaveUser(user, new ArrayList { area.Mail.Role.Id }, new ArrayList(), null, null);
            return user;
        }

        private EightDReport NewReport(Case _incident, User _responsible)
        {
            // The report is read back through its case to get the stored object with its id.
            reports.CreateAndSaveEightDReportByCase(_incident, _responsible, area.Mandator);
            return reports.GetEightDReportByCase(_incident);
        }

        private EightDReportMeasure NewMeasure(EightDReport _report, DateTime _start, DateTime _end)
        {
            // An open D3 measure owned by the agent with a unique title. The dates are passed as
            // given, so that the manager's adjustment of them can be observed.
            EightDReportMeasure measure = new EightDReportMeasure { EightDReport = _report, Title = UserArea.Unique("Seal "), Discriminator = EightDReportMeasureType.D3,
                                                                    Status = EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_OPEN, User = area.Agent, DateStart = _start, DateEnd = _end };
            measures.Save(measure);
            return measure;
        }

        [Fact]
        public void J17_AnEightDReportOfACaseGetsTeamMeasureAttachmentAndItsItems_IsDoneAndKeepsItsHistory()
        {
            Case incident = area.NewCase("Leak ");
            // A configuration item linked to the case before the report exists is expected to show
            // up on the report.
            ConfigurationItem pump = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "Pump", status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(pump);
            area.Get<ICaseAndConfigurationItemRelationManager>("caseAndConfigurationItemRelationManager").AddCaseAndConfigurationItemRelation(incident, pump);
            User responsible = NewUser();

            EightDReport report = NewReport(incident, responsible);
            Assert.Equal((int)EightDReport.Statuses.Open, reports.GetEightDReportStatusByCase(incident));
            // The business id of a new report is its numeric Id as text.
            Assert.Equal(report.Id.ToString(), report.BoEightDReportId);
            Assert.Equal(incident.problemTitle, report.Title);
            Assert.Equal("8D " + incident.problemTitle, MailArea.Subject(MailServer.Received(responsible.email).Single()));
            Assert.Equal(new[] { pump.Id }, area.Get<IConfigurationItemManager>("configurationItemManager").GetConfigurationItemCollectionByEightDReport(report).Cast<ConfigurationItem>().Select(_item => _item.Id));

            IEightDReportTeamMemberManager team = area.Get<IEightDReportTeamMemberManager>("eightDReportTeamMemberManager");
            team.AddUserToEightDReportTeamMemeberList(report, area.Agent);
            // The responsible is a member from the start, so adding the agent gives two members.
            // The ids are sorted on both sides because the returned order is not part of the
            // check.
            Assert.Equal(new[] { area.Agent.Id, responsible.Id }.OrderBy(_id => _id), team.GetTeamMembersOfEightDReport(report).Cast<User>().Select(_user => _user.Id).OrderBy(_id => _id));

            EightDReportMeasure measure = NewMeasure(report, area.Start, area.Start.AddDays(10));
            // The escalation date is the midpoint of the measure: a span from start to start plus
            // 10 days gives start plus 5.
            Assert.Equal(area.Start.AddDays(5), measures.GetMeasureById(measure.Id).NextEscalationDate);

            string extension = ".x" + Guid.NewGuid().ToString("N").Substring(0, 10);
            area.Get<IAttachmentFilterManager>("attachmentFilterManager").SaveAttachmentFilter(new AttachmentFilter { extension = extension, isAllowed = true });
            byte[] content = Encoding.UTF8.GetBytes("photo of the leak");
            IEightDReportAttachmentManager attachments = area.Get<IEightDReportAttachmentManager>("eightDReportAttachmentManager");
            attachments.SaveEightDReportAttachment(new EightDReportAttachment { EightDReport = report, filename = "leak" + extension, title = "Leak", content = content, size = content.Length,
                                                                                 contentType = "text/plain", user = area.Agent });
            // The attachment's business id is taken from the table row and used to load the
            // content back.
            DataRow stored = attachments.GetEightDReportAttachmentsByEightDReportInDataTable(report, "filename", "asc").Rows.Cast<DataRow>().Single();
            Assert.Equal("photo of the leak", Encoding.UTF8.GetString(attachments.GetAttachmentByEightDReportAndBOId(report, (string)stored["boAttachmentId"]).content));

            // Completing the report closes its open measure and makes the report read-only.
            reports.SetStatusCompleted(report);
            Assert.Equal(EightDReportMeasure.EIGHTD_REPORT_MEASURE_STATUS_CLOSED, measures.GetMeasureById(measure.Id).Status);
            Assert.True(reports.CheckIfEightDReportIsReadOnly(reports.GetEightDReportById(report.Id)));
            Assert.Equal((int)EightDReport.Statuses.Done, reports.GetEightDReportStatusByCase(incident));

            DataTable history = area.Get<IEightDReportHistoryEntryAndUserListManager>("eightDReportHistoryEntryAndUserListManager").GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(report);
            // Sorted ordinally, the ten entries are: the attachment, the item, creation, the
            // responsible, two report status changes, the measure's creation and two status
            // changes, and one Added entry. The only Added entry is for the agent.
            Assert.Equal(new[] { "EightDReportHistory.AttachmentAdded", "EightDReportHistory.ConfigurationItem.Added", "EightDReportHistory.Created", "EightDReportHistory.Responsible",
                                 "EightDReportHistory.Status", "EightDReportHistory.Status", "EightDReportMeasureHistory.Created", "EightDReportMeasureHistory.Status",
                                 "EightDReportMeasureHistory.Status", "EightDReportTeamMemberHistory.Added" },
                area.Fields(history, "field").OrderBy(_field => _field, StringComparer.Ordinal));
            // The team entry stores the added user's login name as its fallback text.
            Assert.Equal(area.Agent.loginName, history.Rows.Cast<DataRow>().First(_row => (string)_row["field"] == "EightDReportTeamMemberHistory.Added")["changeTextFallback"]);
        }

        [Fact]
        public void ACaseHasNoReportUntilOneIsMade_TheOwnerLeavesNoTrace_AndADoneReportOpensAgain()
        {
            Case incident = area.NewCase("Smoke ");
            // Without a report, loading by case throws EmptyResultDataAccessException, while the
            // status query returns 0 and the availability check false.
            Assert.Throws<EmptyResultDataAccessException>(() => reports.GetEightDReportByCase(incident));
            Assert.Equal(0, reports.GetEightDReportStatusByCase(incident));
            Assert.False(reports.CheckIfEightDReportForCaseIsAvailable(incident.Id));
            User responsible = NewUser();
            EightDReport report = NewReport(incident, responsible);
            Assert.True(reports.CheckIfEightDReportForCaseIsAvailable(incident.Id));
            Assert.True(reports.CheckIfUserIsEightDReportOwner(responsible, report));

            IEightDReportTeamMemberManager team = area.Get<IEightDReportTeamMemberManager>("eightDReportTeamMemberManager");
            // Adding the same user twice keeps a single membership but records two Added entries.
            // Removing the responsible leaves no Removed entry.
            team.AddUserToEightDReportTeamMemeberList(report, area.Agent);
            team.AddUserToEightDReportTeamMemeberList(report, area.Agent);
            team.RemoveUserToEightDReportTeamMemeberList(report, responsible);
            Assert.Equal(new[] { area.Agent.Id }, team.GetTeamMembersOfEightDReport(report).Cast<User>().Select(_user => _user.Id));
            Assert.False(team.IsUserTeamMemberOfEightDReport(report, responsible));

            reports.SetStatusCompleted(report);
            // Reopening clears the read-only state; creation, completion and reopening leave three
            // status entries.
            reports.SetStatusOpen(report);
            Assert.False(reports.CheckIfEightDReportIsReadOnly(reports.GetEightDReportById(report.Id)));
            string[] fields = area.Fields(area.Get<IEightDReportHistoryEntryAndUserListManager>("eightDReportHistoryEntryAndUserListManager").GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(report), "field");
            Assert.Equal(3, fields.Count(_field => _field == "EightDReportHistory.Status"));
            Assert.Equal(2, fields.Count(_field => _field.StartsWith("EightDReportTeamMemberHistory.Added")));
            Assert.DoesNotContain("EightDReportTeamMemberHistory.Removed", fields);
        }

        [Fact]
        public void AMeasureEndingBeforeItStartsIsClamped_AMovedEndRestartsEscalation_AndOverdueMeasuresAreDue()
        {
            User responsible = NewUser();
            EightDReport report = NewReport(area.NewCase("Noise "), responsible);
            // The end lies before the start, so the start is moved to the end, start plus 2, and
            // the escalation midpoint of that empty span is the same day.
            EightDReportMeasure measure = NewMeasure(report, area.Start.AddDays(4), area.Start.AddDays(2));
            Assert.Equal(new[] { area.Start.AddDays(2), area.Start.AddDays(2) }, new[] { measure.DateStart, measures.GetMeasureById(measure.Id).NextEscalationDate });
            // Moving the end to start plus 12 resets EscalationLevel from 2 to 0 and recomputes
            // the midpoint: (2 + 12) / 2 gives start plus 7.
            measure.EscalationLevel = 2;
            measure.DateEnd = area.Start.AddDays(12);
            measures.Save(measure);
            Assert.Equal(0, measures.GetMeasureById(measure.Id).EscalationLevel);
            Assert.Equal(area.Start.AddDays(7), measures.GetMeasureById(measure.Id).NextEscalationDate);
            Assert.True(measures.CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(report));
            // The assertion expects this measure not to be due for escalation.
            Assert.DoesNotContain(measure.Id, measures.GetEightDReportMeasuresMeetingRequirementsForEscalation().Cast<EightDReportMeasure>().Select(_measure => _measure.Id));

            EightDReportMeasure overdue = NewMeasure(report, DateTime.UtcNow.AddDays(-10), DateTime.UtcNow.AddDays(-2));
            // This measure ran from ten days to two days ago, so by the midpoint rule its
            // escalation date lies six days back and it is due.
            Assert.Contains(overdue.Id, measures.GetEightDReportMeasuresMeetingRequirementsForEscalation().Cast<EightDReportMeasure>().Select(_measure => _measure.Id));
            // Escalation mails need their template. The agent's locale is set to match it because
            // the agent also receives these mails.
            area.Mail.NewTemplate("8DReport.MeasureEscalate", "Overdue [DATA:Title]", "[DATA:Title]", true, area.Mail.Locale);
            area.Agent.locale = area.Mail.Locale;
            measures.SendMeasureEscalationMailAndCreateHistoryEntry(overdue);
            Assert.Single(MailServer.Received(responsible.email), _mail => MailArea.Subject(_mail) == "Overdue " + overdue.Title);
            // With the owner's address emptied, the second send still reaches the agent, who holds
            // two such mails after both sends.
            overdue.EightDReport.User.email = string.Empty;
            measures.SendMeasureEscalationMailAndCreateHistoryEntry(overdue);
            Assert.Equal(2, MailServer.Received(area.Agent.email).Count(_mail => MailArea.Subject(_mail) == "Overdue " + overdue.Title));
            // Deleting a measure removes it, leaves the overdue one as the only D3 measure and
            // writes a Deleted history entry.
            measures.DeleteMeasure(measure);
            Assert.Throws<EmptyResultDataAccessException>(() => measures.GetMeasureById(measure.Id));
            Assert.Equal(new[] { overdue.Id }, measures.GetAllMeasuresByDiscriminatorAndEightDReport(EightDReportMeasureType.D3, report).Cast<EightDReportMeasure>().Select(_measure => _measure.Id));
            DataTable history = area.Get<IEightDReportHistoryEntryAndUserListManager>("eightDReportHistoryEntryAndUserListManager").GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(report);
            Assert.Contains("EightDReportMeasureHistory.Deleted", area.Fields(history, "field"));
            // Each escalation send writes one history entry whose change text is the mail subject.
            Assert.Equal(new[] { "Overdue " + overdue.Title, "Overdue " + overdue.Title },
                         history.Rows.Cast<DataRow>().Where(_row => (string)_row["field"] == "MeasureEscalationMail.Send").Select(_row => (string)_row["changeText"]));
        }

        [Fact]
        public void AFileOfADeniedExtensionIsRefusedWithoutHistory()
        {
            EightDReport report = NewReport(area.NewCase("Dust "), NewUser());
            string extension = ".x" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // A deny rule for a fresh extension makes the save throw AttachmentInvalidException,
            // and it leaves neither an attachment nor an AttachmentAdded history entry.
            area.Get<IAttachmentFilterManager>("attachmentFilterManager").SaveAttachmentFilter(new AttachmentFilter { extension = extension, isAllowed = false });
            IEightDReportAttachmentManager attachments = area.Get<IEightDReportAttachmentManager>("eightDReportAttachmentManager");
            Assert.Throws<AttachmentInvalidException>(() => attachments.SaveEightDReportAttachment(new EightDReportAttachment { EightDReport = report, filename = "dust" + extension, content = new byte[1], size = 1 }));
            Assert.Empty(attachments.GetEightDReportAttachmentsByEightDReport(report));
            Assert.DoesNotContain("EightDReportHistory.AttachmentAdded", area.Fields(area.Get<IEightDReportHistoryEntryAndUserListManager>("eightDReportHistoryEntryAndUserListManager")
                .GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(report), "field"));
        }
    }
}
