/*
 * Checks case priorities and the workflow that picks a priority for a case, together with priority
 * groups, ITIL priorities, and the service level agreements of a company with their positions,
 * responsible users, history and expiry reminders. Each test gets its own MailArea, whose agent
 * acts with the right to display all contracts; the priority, group and agreement managers are
 * resolved from it. The helpers save objects through those managers with ids from UserArea.Unique.
 * NewPriority asks for the next sort value before saving, so a group's priorities keep the order
 * they were made in. History reads back the field names of an agreement's history entries, and the
 * mail checks read what MailServer received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Domain.PersistenceUtils;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J4: case priorities and their groups, ITIL priorities, service level agreements with
    /// positions, responsible users, history and expiry; in a new mandator (MailArea) whose agent is
    /// the current user.
    /// </summary>
    [Collection("context")]
    public class PriorityTests
    {
        private readonly ContextFixture fixture;
        /// <summary>
        /// A new mandator for every test, because xUnit creates a new instance of the class for
        /// each test.
        /// </summary>
        private readonly MailArea area;
        private readonly ICasePriorityManager priorities;
        private readonly ICasePriorityGroupManager groups;
        private readonly IServiceLevelAgreementManager slas;

        public PriorityTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            area = new MailArea(_fixture);
            // The calls below run as the area's agent with the right to display all contracts.
            area.Users.ActAs(area.Agent, "Contract.Display.All");
            priorities = area.Get<ICasePriorityManager>("casePriorityManager");
            groups = area.Get<ICasePriorityGroupManager>("casePriorityGroupManager");
            slas = area.Get<IServiceLevelAgreementManager>("serviceLevelAgreementManager");
        }

        private CasePriorityGroup NewGroup()
        {
            CasePriorityGroup group = new CasePriorityGroup { boPriorityGroupId = UserArea.Unique("G") };
            groups.Save(group);
            return group;
        }

        /// <summary>
        /// A priority placed after the group's others, with a description in the area's locale
        /// ("&lt;name&gt; text").
        /// </summary>
        private CasePriority NewPriority(CasePriorityGroup _group, string _name, int _escalationWeight, bool _isDefault, int _overdueThreshold = 100)
        {
            // GetSortValueForNewPriority gives one past the group's last sort value: 1 for an
            // empty group, and 3 after priorities with 1 and 2.
            CasePriority priority = new CasePriority
            {
                boPriorityId = _name, priorityGroup = _group, escalationWeight = _escalationWeight, isDefault = _isDefault, overdueThreshold = _overdueThreshold,
                sortValue = priorities.GetSortValueForNewPriority(_group)
            };
            // Saves the priority together with its description in the area's locale.
            // SearchCasePrioritiesByGroup and GetCasePriorityDescription read that description
            // back.
            priorities.SavePriorityAndDescription(priority, new Description { description = _name + " text", locale = area.Locale });
            return priority;
        }

        private ITILPriority NewItilPriority(string _type, int _weight)
        {
            // discriminator holds the ITIL priority type, and priorities of one type are listed by
            // weight.
            ITILPriority priority = new ITILPriority { boITILPriorityId = UserArea.Unique("I"), discriminator = _type, weight = _weight };
            area.Get<IITILPriorityManager>("iTILPriorityManager").SaveITILPriority(priority);
            return priority;
        }

        private Company NewCompany()
        {
            Company company = new Company { CompanyName = UserArea.Unique("Company "), ExternalCompanyNumber = UserArea.Unique("C") };
            area.Get<ICompanyManager>("companyManager").SaveCompany(company);
            return company;
        }

        /// <summary>
        /// An agreement of the company that began yesterday and ends in the given number of days.
        /// </summary>
        private ServiceLevelAgreement NewSla(Company _company, int _endsInDays, int _reminderStatus, int _reminderDays)
        {
            // StartDate is yesterday, so the agreement is already running. ReminderStatus and
            // ReminderNumberOfDays decide whether, and how many days before EndDate, its users
            // count as expiring.
            ServiceLevelAgreement sla = new ServiceLevelAgreement
            {
                Name = UserArea.Unique("SLA "), ExternalSlaId = UserArea.Unique("X"), Company = _company, StartDate = DateTime.Today.AddDays(-1),
                EndDate = DateTime.Today.AddDays(_endsInDays), ReminderStatus = _reminderStatus, ReminderNumberOfDays = _reminderDays
            };
            slas.SaveServiceLevelAgreement(sla);
            return sla;
        }

        private ServiceLevelAgreementPosition NewPosition(ServiceLevelAgreement _sla, CasePriorityGroup _group, CasePriority _priority)
        {
            // _group and _priority may be null; the change and import tests save positions with
            // neither.
            ServiceLevelAgreementPosition position = new ServiceLevelAgreementPosition
            {
                ServiceLevelAgreement = _sla, PositionName = UserArea.Unique("Position "), BoPositionId = UserArea.Unique("P"), PriorityGroup = _group, Priority = _priority
            };
            slas.SaveServiceLevelAgreementPosition(position);
            return position;
        }

        /// <summary>
        /// A user of the area's role who is mailed in the area's locale.
        /// </summary>
        private User NewResponsible()
        {
            // The area's role and locale, so the expiry mail is built from the area's template in
            // that locale.
            User user = new User { loginName = UserArea.Unique("resp"), lastName = UserArea.Unique("Resp"), email = UserArea.Unique("r") + "@example.org", locale = area.Locale, currentRole = area.Role };
            // Saved with the area's role id as its only role and empty further lists.
            area.Get<IUserManager>("userManager").SaveUser(user, new ArrayList { area.Role.Id }, new ArrayList(), null, null);
            return user;
        }

        private ServiceLevelAgreementUser Assign(ServiceLevelAgreement _sla, User _user)
        {
            ServiceLevelAgreementUser slaUser = new ServiceLevelAgreementUser { ServiceLevelAgreement = _sla, User = _user };
            slas.SaveServiceLevelAgreementUser(slaUser);
            return slaUser;
        }

        /// <summary>
        /// Field names of the agreement's history entries, in the order the manager returns them.
        /// </summary>
        private List<string> History(ServiceLevelAgreement _sla)
        {
            DataTable entries = area.Get<IServiceLevelAgreementHistoryEntryManager>("serviceLevelAgreementHistoryEntryManager").GetSlaHistoryEntriesBySlaId(_sla.Id);
            return entries.Rows.Cast<DataRow>().Select(_row => (string)_row["field"]).ToList();
        }

        /// <summary>
        /// Ids of any persistent objects, so that lists can be compared by id.
        /// </summary>
        private static long[] Ids(IEnumerable _objects)
        {
            return _objects.Cast<Persistent>().Select(_object => _object.Id).ToArray();
        }

        private List<long> ExpiringSlaUserIds()
        {
            return slas.GetUsersOfExpiringServiceLevelAgreements().Cast<ServiceLevelAgreementUser>().Select(_user => _user.Id).ToList();
        }

        /// <summary>
        /// The priorities the workflow offers a case of a category of the group and (if given) a
        /// customer of the company, with the configuration items and ITIL priorities.
        /// </summary>
        private PriorityWorkflowResult Compute(CasePriorityGroup _categoryGroup, Company _company, ConfigurationItem[] _items, params ITILPriority[] _itilPriorities)
        {
            // The case carries only a category with the given priority group and, when a company
            // is given, a customer of that company.
            Case incident = new Case { supportCategory = new SupportCategory { priorityGroup = _categoryGroup } };
            if (_company != null) incident.customer = new Customer { company = _company };
            PriorityWorkflowParameters parameters = new PriorityWorkflowParameters(incident);
            // Each configuration item is wrapped in a case configuration item link before it is
            // added.
            parameters.CaseConfigurationItems.AddRange(_items.Select(_item => new SupportCaseConfigurationItem { ConfigurationItem = _item }));
            parameters.ITILPriorities.AddRange(_itilPriorities);
            return priorities.GetCasePriorities(parameters);
        }

        [Fact]
        public void J4_PrioritiesOfAGroupAreListed_AnItilPriorityIsComputed_AnSlaWithPositionAndUserKeepsHistory_AndItsExpiryIsMailed()
        {
            CasePriorityGroup group = NewGroup();
            CasePriority low = NewPriority(group, "Low", 1, true);
            CasePriority high = NewPriority(group, "High", 4, false);
            CasePriority urgent = NewPriority(group, "Urgent", 6, false);
            // Listed by sort value, which is the order of creation here.
            Assert.Equal(new[] { low.Id, high.Id, urgent.Id }, Ids(priorities.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(group)));
            // Descriptions in the area's locale, by sortValue descending.
            DataTable listed = priorities.SearchCasePrioritiesByGroup(group, area.Locale, "sortValue", "DESC");
            Assert.Equal(new[] { "Urgent text", "High text", "Low text" }, listed.Rows.Cast<DataRow>().Select(_row => (string)_row["description"]));
            // The group list is a DataSet; its first table holds the group id column.
            Assert.Contains(group.Id, groups.GetAllPriorityGroups("boPriorityGroupId", "ASC").Tables[0].Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbPriorityGroup_ID"])));

            string type = UserArea.Unique("T");
            ITILPriority impact = NewItilPriority(type, 2);
            ITILPriority urgency = NewItilPriority(type, 3);
            Assert.Equal(new[] { impact.Id, urgency.Id }, Ids(area.Get<IITILPriorityManager>("iTILPriorityManager").GetITILPrioritiesByTypeAndOrder(type, "weight", "ASC")));
            // With ITIL weights 2 and 3, the workflow is expected to pick High (escalation weight
            // 4) over Low (1) and Urgent (6).
            Assert.Equal(high.Id, Compute(group, null, new ConfigurationItem[0], impact, urgency).SelectedPriority.Id);

            Company company = NewCompany();
            // Ends in five days and reminds ten days ahead, so it is already inside its reminder
            // period.
            ServiceLevelAgreement sla = NewSla(company, 5, ServiceLevelAgreement.MANUAL, 10);
            ServiceLevelAgreementPosition position = NewPosition(sla, group, urgent);
            ServiceLevelAgreementUser responsible = Assign(sla, NewResponsible());
            Assert.Equal(new[] { position.Id }, Ids(slas.GetPositionsForCompany(company)));
            Assert.Equal(sla.Id, Convert.ToInt64(slas.GetServiceLevelAgreementsByCompany(null, company.Id).Rows.Cast<DataRow>().Single()["tbServiceLevelAgreement_ID"]));
            Assert.Equal(position.Id, Convert.ToInt64(slas.GetPositions(sla, null).Rows.Cast<DataRow>().Single()["tbServiceLevelAgreementPosition_ID"]));
            // Each field set on the new agreement and its position is logged in turn, followed by
            // the assignment of the responsible user; the expected order is the logging order.
            Assert.Equal(new[] { "SLA.Created", "SLA.CompanyChanged", "SLA.StartDateChanged", "SLA.EndDateChanged", "SLA.ReminderStatusChanged", "SLA.ReminderDaysChanged",
                                 "SLAPOSITION.Created", "SLAPOSITION.PriorityChanged", "SLAPOSITION.PriorityGroupChanged", "SLA.ResponsibleAssigned" }, History(sla));

            // The responsible user is among those to remind, because the end date falls within the
            // 10 reminder days.
            ServiceLevelAgreementUser expiring = slas.GetUsersOfExpiringServiceLevelAgreements().Cast<ServiceLevelAgreementUser>().Single(_user => _user.Id == responsible.Id);
            string token = UserArea.Unique("expires");
            area.NewTemplate("SLA.Expire", "SLA " + token, "Your agreement ends soon", false, area.Locale);
            // messageSent reports whether the SLA.Expire mail went out.
            Assert.True(area.Get<ICommunicationManager>("communicationManager").SendNotificationToSlaResponsibleAboutExpiringSla(expiring).messageSent);
            Assert.Equal("SLA " + token, MailArea.Subject(MailServer.Received(expiring.User.email).Single()));
        }

        [Fact]
        public void GroupPriorities_OneDefaultPerGroup_SortValuesFollowTheLast_NamesAreUniqueInTheGroup()
        {
            CasePriorityGroup group = NewGroup();
            // An empty group starts at sort value 1.
            Assert.Equal(1, priorities.GetSortValueForNewPriority(group));
            CasePriority first = NewPriority(group, "First", 1, true);
            // Saving a second default is expected to take the default flag away from the first.
            CasePriority second = NewPriority(group, "Second", 2, true);
            Assert.Equal(new[] { 1, 2 }, priorities.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(group).Select(_priority => _priority.sortValue));
            Assert.Equal(3, priorities.GetSortValueForNewPriority(group));
            Assert.False(priorities.GetCasePriorityById(first.Id).isDefault);
            Assert.True(priorities.GetCasePriorityById(second.Id).isDefault);

            // With id 0, "First" clashes with the saved priority. With first's own id it does not
            // clash, and in another group the name is free.
            Assert.False(priorities.ValidatePriorityNameToBeUniqueForPriorityOfGroup("First", 0, group.Id));
            Assert.True(priorities.ValidatePriorityNameToBeUniqueForPriorityOfGroup("First", first.Id, group.Id));
            Assert.True(priorities.ValidatePriorityNameToBeUniqueForPriorityOfGroup("First", 0, NewGroup().Id));
            // Every priority of the group except first.
            Assert.Equal(new[] { second.Id }, Ids(priorities.GetCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(first, group)));
            Assert.DoesNotContain(group.Id, Ids(groups.GetAllPriorityGroupsExceptProvidedAndOrderByName(group)));
        }

        [Fact]
        public void GroupCopyAndDeletion_ACopyTakesPrioritiesAndDescriptions_DeletingAGroupDeletesItsPriorities_AnUnknownGroupIsIgnored()
        {
            CasePriorityGroup group = NewGroup();
            CasePriority priority = NewPriority(group, "Normal", 1, true);

            // The copy's id is the original's with "_2" appended; its priorities are new objects
            // with the same descriptions.
            CasePriorityGroup copy = groups.CopyPriorityGroup(group);
            Assert.Equal(group.boPriorityGroupId + "_2", groups.GetPriorityGroupById(copy.Id).boPriorityGroupId);
            CasePriority copied = priorities.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(copy).Single();
            Assert.NotEqual(priority.Id, copied.Id);
            Assert.Equal("Normal text", priorities.GetCasePriorityDescription(copied, area.Locale).description);

            // Deleting the group deletes its priorities and their descriptions but leaves those of
            // the copy.
            groups.Delete(group.Id);
            Assert.Throws<EmptyResultDataAccessException>(() => groups.GetPriorityGroupById(group.Id));
            Assert.Throws<EmptyResultDataAccessException>(() => priorities.GetCasePriorityById(priority.Id));
            Assert.Null(priorities.GetCasePriorityDescription(priority, area.Locale));
            Assert.Equal("Normal text", priorities.GetCasePriorityDescription(copied, area.Locale).description);
            // Deleting an id that no longer exists is expected to pass without an exception.
            groups.Delete(group.Id);
        }

        [Fact]
        public void PriorityWorkflow_ItilWeightsBelowEveryPriorityKeepTheCategoryDefault_SlaPositionsReplaceTheCategoryGroup_ACiPositionOnlyForItsCi()
        {
            CasePriorityGroup categoryGroup = NewGroup();
            CasePriority normal = NewPriority(categoryGroup, "Normal", 2, true);
            NewPriority(categoryGroup, "Major", 5, false);
            string type = UserArea.Unique("T");
            // With no ITIL priorities and no agreement, the category group's default, Normal, is
            // picked.
            Assert.Equal(normal.Id, Compute(categoryGroup, null, new ConfigurationItem[0]).SelectedPriority.Id);
            // An ITIL weight of 1, below Normal's 2 and Major's 5, still leaves Normal.
            Assert.Equal(normal.Id, Compute(categoryGroup, null, new ConfigurationItem[0], NewItilPriority(type, 1)).SelectedPriority.Id);

            Company company = NewCompany();
            ServiceLevelAgreement sla = NewSla(company, 30, ServiceLevelAgreement.MANUAL, 0);
            CasePriorityGroup slaGroup = NewGroup();
            // Both agreement priorities have escalation weight 1 and differ in overdue threshold,
            // 60 and 30.
            CasePriority gold = NewPriority(slaGroup, "Gold", 1, false, 60);
            CasePriority platinum = NewPriority(slaGroup, "Platinum", 1, false, 30);
            NewPosition(sla, slaGroup, gold);
            // Platinum's position is tied to a configuration item below.
            ServiceLevelAgreementPosition ciPosition = NewPosition(sla, slaGroup, platinum);
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "Server", status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            area.Get<IServiceLevelAgreementPositionConfigurationItemManager>("serviceLevelAgreementPositionConfigurationItemManager")
                .SaveServiceLevelAgreementPositionConfigurationItem(new ServiceLevelAgreementPositionConfigurationItem { ServiceLevelAgreementPosition = ciPosition, ConfigurationItem = item });

            // For a customer of the company, the agreement's positions replace the category group.
            // Their priorities are offered, and Gold is selected while the case has no
            // configuration item.
            PriorityWorkflowResult companyWide = Compute(categoryGroup, company, new ConfigurationItem[0]);
            Assert.Equal(gold.Id, companyWide.SelectedPriority.Id);
            Assert.Equal(new[] { gold.Id, platinum.Id }, Ids(companyWide.CasePriorities));
            // With the linked item on the case, that item's position applies and Platinum is
            // chosen.
            Assert.Equal(platinum.Id, Compute(categoryGroup, company, new[] { item }).SelectedPriority.Id);
            Assert.Equal(new[] { ciPosition.Id }, Ids(slas.GetServiceLevelAgreementPositionsByCiAndCompany(item.Id, company)));

            // Once the agreement is deactivated it no longer applies, and the category default
            // comes back even with the item on the case.
            sla.SlaStatus = ServiceLevelAgreement.DEACTIVATED;
            slas.SaveServiceLevelAgreement(sla);
            Assert.Equal(normal.Id, Compute(categoryGroup, company, new[] { item }).SelectedPriority.Id);
        }

        [Fact]
        public void SlaChanges_ANewEndDateIsLoggedAndReopensTheReminder_ATimeOfDayIsNot_ADeletedPositionStays_AnSlaNeedsACompany()
        {
            Company company = NewCompany();
            ServiceLevelAgreement sla = NewSla(company, 5, ServiceLevelAgreement.MANUAL, 10);
            ServiceLevelAgreementUser responsible = Assign(sla, NewResponsible());
            // The expiry mail is marked as already sent, to see which changes reset the flag.
            responsible.ExpirationMailSent = true;
            slas.SaveServiceLevelAgreementUser(responsible);
            int logged = History(sla).Count;

            // Moving EndDate by eight hours keeps it on the same day, which logs nothing and
            // leaves the sent flag set.
            sla.EndDate = sla.EndDate.AddHours(8);
            slas.SaveServiceLevelAgreement(sla);
            Assert.Equal(logged, History(sla).Count);
            Assert.True(slas.GetServiceLevelAgreementUserByUserAndSla(responsible.User.Id, sla.Id).ExpirationMailSent);

            // A new day and a new name give two entries, and the sent flag is cleared so the
            // reminder can go out again.
            sla.EndDate = sla.EndDate.AddDays(1);
            sla.Name = UserArea.Unique("Renamed ");
            slas.SaveServiceLevelAgreement(sla);
            Assert.Equal(new[] { "SLA.EndDateChanged", "SLA.NameChanged" }, History(sla).Skip(logged));
            Assert.False(slas.GetServiceLevelAgreementUserByUserAndSla(responsible.User.Id, sla.Id).ExpirationMailSent);
            Assert.Equal(sla.Id, slas.GetServiceLevelAgreementByExternalSlaId(sla.ExternalSlaId).Id);

            // A position with neither group nor priority.
            ServiceLevelAgreementPosition position = NewPosition(sla, null, null);
            // Deletion is soft: the position stays with status DELETED and gets a history entry,
            // but no longer appears in the position lists.
            slas.DeleteServiceLevelAgreementPosition(position);
            Assert.Equal(ServiceLevelAgreementPositionStatus.DELETED, slas.GetPositionById(position.Id).Status);
            Assert.Equal("SLAPOSITION.Deleted", History(sla).Last());
            Assert.Empty(slas.GetPositionsForCompany(company));
            Assert.Equal(0, slas.GetPositions(sla, null).Rows.Count);
            // A deleted position's business id counts as free again, yet GetPositionByBoId still
            // finds the deleted position.
            Assert.True(slas.ValidateThatSlaPositionBoIdIsUnique(new ServiceLevelAgreementPosition { BoPositionId = position.BoPositionId }, sla));
            // An external id counts as taken by another agreement but not by the agreement that
            // holds it.
            Assert.False(slas.ValidateThatExternalSlaIdIsUnique(new ServiceLevelAgreement(), sla.ExternalSlaId));
            Assert.True(slas.ValidateThatExternalSlaIdIsUnique(sla, sla.ExternalSlaId));
            Assert.Equal(position.Id, slas.GetPositionByBoId(position.BoPositionId, sla).Id);
            Assert.Null(slas.GetPositionByBoId(UserArea.Unique("none"), sla));

            // An agreement without a company is rejected, and so is a position that carries
            // nothing but its agreement.
            Assert.Throws<ServiceLevelAgreementInvalidException>(() => slas.SaveServiceLevelAgreement(new ServiceLevelAgreement { Name = "No company" }));
            Assert.Throws<ServiceLevelAgreementInvalidException>(() => slas.SaveServiceLevelAgreementPosition(new ServiceLevelAgreementPosition { ServiceLevelAgreement = sla }));
        }

        [Fact]
        public void Expiry_OwnReminderDaysCount_TheDefaultOnlyWhenSwitchedOn_DeactivatedAndEndedAgreementsNever()
        {
            Company company = NewCompany();
            User user = NewResponsible();
            // One responsible user for every agreement; each agreement varies one thing: reminder
            // days, status or end date.
            ServiceLevelAgreementUser within = Assign(NewSla(company, 5, ServiceLevelAgreement.MANUAL, 10), user);
            // Ends in 5 days but reminds only 3 days ahead, so it is not yet due.
            ServiceLevelAgreementUser tooEarly = Assign(NewSla(company, 5, ServiceLevelAgreement.MANUAL, 3), user);
            ServiceLevelAgreementUser deactivated = Assign(NewSla(company, 1, ServiceLevelAgreement.DEACTIVATED, 10), user);
            // Ended yesterday.
            ServiceLevelAgreementUser ended = Assign(NewSla(company, -1, ServiceLevelAgreement.MANUAL, 10), user);
            // SYSTEMSTANDARD takes both the on/off switch and the number of days from the global
            // settings.
            ServiceLevelAgreementUser byDefault = Assign(NewSla(company, 5, ServiceLevelAgreement.SYSTEMSTANDARD, 0), user);

            IGlobalSettings settings = area.Get<IGlobalSettings>("globalSettings");
            // The global settings are shared with other tests, so they are restored in finally.
            bool status = settings.SlaMailReminderDefaultStatus;
            int days = settings.SlaMailReminderNumberOfDays;
            try
            {
                settings.SlaMailReminderDefaultStatus = false;
                settings.SlaMailReminderNumberOfDays = 7;
                List<long> found = ExpiringSlaUserIds();
                Assert.Contains(within.Id, found);
                Assert.DoesNotContain(tooEarly.Id, found);
                Assert.DoesNotContain(deactivated.Id, found);
                Assert.DoesNotContain(ended.Id, found);
                Assert.DoesNotContain(byDefault.Id, found);

                // With the default switched on and 7 days, the agreement ending in 5 days is
                // included. With 4 days it is not.
                settings.SlaMailReminderDefaultStatus = true;
                Assert.Contains(byDefault.Id, ExpiringSlaUserIds());
                settings.SlaMailReminderNumberOfDays = 4;
                Assert.DoesNotContain(byDefault.Id, ExpiringSlaUserIds());
            }
            finally
            {
                settings.SlaMailReminderDefaultStatus = status;
                settings.SlaMailReminderNumberOfDays = days;
            }
        }

        [Fact]
        public void Imports_WhatAnImportLeavesOutIsRemoved_PositionsSoftly_AnImportedUserIsNotAssignedTwice()
        {
            Company company = NewCompany();
            ServiceLevelAgreement sla = NewSla(company, 30, ServiceLevelAgreement.MANUAL, 0);
            ServiceLevelAgreementPosition old = NewPosition(sla, null, null);
            ServiceLevelAgreementPosition imported = new ServiceLevelAgreementPosition { ServiceLevelAgreement = sla, PositionName = "Imported", BoPositionId = UserArea.Unique("P") };
            // The import replaces the positions: any position left out of it is marked DELETED.
            slas.ImportServiceLevelAgreementPositions(sla, new List<ServiceLevelAgreementPosition> { imported });
            Assert.Equal(ServiceLevelAgreementPositionStatus.DELETED, slas.GetPositionById(old.Id).Status);
            Assert.Equal(new[] { imported.Id }, Ids(slas.GetPositionsForCompany(company)));

            User first = NewResponsible();
            User second = NewResponsible();
            ServiceLevelAgreementUser kept = Assign(sla, first);
            // The user import also replaces assignments: first is unassigned and second gets a new
            // link. Importing second again changes nothing, and only one removal is logged.
            slas.ImportServiceLevelAgreementUsers(sla, new List<User> { second });
            slas.ImportServiceLevelAgreementUsers(sla, new List<User> { second });
            Assert.Throws<EmptyResultDataAccessException>(() => slas.GetServiceLevelAgreementUserByUserAndSla(first.Id, sla.Id));
            Assert.NotEqual(kept.Id, slas.GetServiceLevelAgreementUserByUserAndSla(second.Id, sla.Id).Id);
            Assert.Equal(1, History(sla).Count(_field => _field == "SLA.ResponsibleUnassigned"));

            IServiceLevelAgreementPositionConfigurationItemManager links = area.Get<IServiceLevelAgreementPositionConfigurationItemManager>("serviceLevelAgreementPositionConfigurationItemManager");
            IConfigurationItemManager items = area.Get<IConfigurationItemManager>("configurationItemManager");
            ConfigurationItem dropped = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "Old", status = ConfigurationItemStatus.UNCHANGED };
            ConfigurationItem added = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = "New", status = ConfigurationItemStatus.UNCHANGED };
            items.SaveConfigurationItem(dropped);
            items.SaveConfigurationItem(added);
            links.SaveServiceLevelAgreementPositionConfigurationItem(new ServiceLevelAgreementPositionConfigurationItem { ServiceLevelAgreementPosition = imported, ConfigurationItem = dropped });
            // The item import drops the link to "dropped" and adds "added". History shows two
            // additions, one from the save and one from the import, then the removal.
            links.ImportServiceLevelAgreementPositionConfigurationItems(imported, new List<ConfigurationItem> { added });
            Assert.Throws<EmptyResultDataAccessException>(() => links.GetServiceLevelAgreementPositionConfigurationItem(imported, dropped));
            Assert.Equal(added.Id, links.GetServiceLevelAgreementPositionConfigurationItem(imported, added).ConfigurationItem.Id);
            Assert.Equal(new[] { "SLAPOSITION.CiAdded", "SLAPOSITION.CiAdded", "SLAPOSITION.CiRemoved" }, History(sla).Where(_field => _field.Contains(".Ci")));
        }

        [Fact]
        public void CaseItilPriorities_ACaseKeepsTheLinksOfItsSelection_AMissingLinkIsNotFound()
        {
            // The incident area supplies a saved case.
            IncidentArea incidents = new IncidentArea(fixture);
            Case incident = incidents.NewCase("Mail server down");
            ICaseITILPriorityManager links = incidents.Get<ICaseITILPriorityManager>("caseITILPriorityManager");
            string type = UserArea.Unique("T");
            ITILPriority impact = NewItilPriority(type, 2);
            ITILPriority urgency = NewItilPriority(type, 3);
            ITILPriority other = NewItilPriority(type, 1);
            links.SaveCaseITILPriority(new CaseITILPriority { SupportCase = incident, ITILPriority = impact });
            links.SaveCaseITILPriority(new CaseITILPriority { SupportCase = incident, ITILPriority = urgency });
            // Links come back in the order they were saved.
            Assert.Equal(new[] { impact.Id, urgency.Id }, links.GetCaseITILPrioritiesByCase(incident).Cast<CaseITILPriority>().Select(_link => _link.ITILPriority.Id));
            Assert.Throws<EmptyResultDataAccessException>(() => links.GetCaseITILPriorityByCaseAndITILPriority(incident, other));

            // Deletes each link of the case whose ITIL priority is not in the list; an empty list
            // deletes them all.
            links.DeleteCaseITILPrioritiesExceptProvidedITILPriorities(incident, new ArrayList { urgency });
            CaseITILPriority kept = links.GetCaseITILPriorityByCaseAndITILPriority(incident, urgency);
            Assert.Equal(new[] { kept.Id }, Ids(links.GetCaseITILPrioritiesByCase(incident)));
            links.DeleteCaseITILPrioritiesExceptProvidedITILPriorities(incident, new ArrayList());
            Assert.Empty(links.GetCaseITILPrioritiesByCase(incident));
        }
    }
}
