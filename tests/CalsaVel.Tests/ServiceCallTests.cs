/*
 * Drives service calls and technicians through their managers against a TaskArea whose Start time
 * anchors the dates. ServiceCallTests opens each call by saving a malfunction task on a case, then
 * assigns, fills, relinks, completes, rejects, restores and closes it through the workflow
 * manager. Along the way it checks derived item quantities, history entries, address updates after
 * a customer change, and search filters. TechnicianTests saves technicians with qualifications and
 * served zip codes, adds qualifications through the translation table, books appointments on a
 * case, and checks search highlighting, overlap and occupation rules. A global setting changed by
 * a fact is put back in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using Spring.Dao;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J16: service calls with their items and configuration items.
    /// </summary>
    [Collection("context")]
    public class ServiceCallTests
    {
        private readonly TaskArea area;
        private readonly IServiceCallManager calls;
        private readonly IServiceCallWorkflowManager workflow;

        public ServiceCallTests(ContextFixture _fixture)
        {
            area = new TaskArea(_fixture);
            calls = area.Get<IServiceCallManager>("serviceCallManager");
            workflow = area.Get<IServiceCallWorkflowManager>("serviceCallWorkflowManager");
        }

        /// <summary>
        /// A unique business id keeps items apart even when they share a name; BoServiceCallItemId
        /// later refers to that id.
        /// </summary>
        private ConfigurationItem NewItem(string _name)
        {
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = _name, status = ConfigurationItemStatus.UNCHANGED };
            area.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            return item;
        }

        /// <summary>
        /// A new malfunction task of the case, which opens its service call.
        /// </summary>
        private ServiceCall NewCall(Case _incident)
        {
            // SaveTask gets the case so that the call it opens is tied to that case; the call is
            // then read back by the task's new Id.
            Task task = area.NewTask(TaskType.Malfunction, null, 2);
            area.Get<ITaskWorkflowManager>("taskWorkflowManager").SaveTask(task, _incident);
            return calls.GetServiceCallByTaskId(task.Id);
        }

        private string[] TaskHistory(ServiceCall _call)
        {
            // History is kept on the call's task; Fields takes its 'field' column, where keys such
            // as ServiceCall.ConfigurationItemAdded appear.
            return area.Fields(area.Get<ITaskHistoryManager>("taskHistoryManager").GetHistoryEntriesByTaskId(_call.Task.Id), "field");
        }

        [Fact]
        public void J16_AMalfunctionTaskOpensAServiceCallThatGetsItemsAndConfigurationItemsAndIsClosed()
        {
            Case incident = area.NewCase("Copier ");
            ConfigurationItem copier = NewItem("Copier"), toner = NewItem("Toner");
            area.Get<ISupportCaseConfigurationItemManager>("supportCaseConfigurationItemManager").Save(new SupportCaseConfigurationItem { SupportCase = incident, ConfigurationItem = copier });

            ServiceCall call = NewCall(incident);
            // Opening the call also stored an attachment header for it, and the call took over the
            // case's customer.
            Assert.True(call.AttachmentHeader.isPersistent());
            Assert.Equal(incident.Id, calls.GetRelatedSupportCase(call).Id);
            Assert.Equal(incident.customer.Id, call.Customer.Id);
            IServiceCallConfigurationItemManager items = area.Get<IServiceCallConfigurationItemManager>("serviceCallConfigurationItemManager");
            // The copier, linked to the case before the task was saved, is carried over to the
            // call, so the count starts at 1.
            Assert.Equal(1, items.GetServiceCallConfigurationItemCount(call.Id));
            // With no owner, the call goes to the acting agent and true is returned; the owned
            // call in the next fact gets false.
            Assert.True(workflow.AssignServiceCall(call));
            Assert.Equal(area.Agent.Id, calls.GetServiceCallById(call.Id).User.Id);

            // Description is left empty and comes back as 'Toner', taken from the configuration
            // item whose business id matches BoServiceCallItemId.
            ServiceCallItem used = workflow.CreateServiceCallItem(new ServiceCallItem { ServiceCall = call, BoServiceCallItemId = toner.boConfigurationItemId, Discriminator = "m",
                                                                                        DateFrom = area.Start, DateTo = area.Start.AddMinutes(90).AddSeconds(42) });
            Assert.Equal("Toner", used.Description);
            // 90 minutes 42 seconds is about 1.51 hours, yet the quantity is stored as 1.5, so the
            // extra seconds do not count.
            Assert.Equal(1.5m, area.Get<IServiceCallItemManager>("serviceCallItemManager").GetServiceCallItemById(used.Id).Quantity);
            DataTable report = area.Get<IServiceCallItemManager>("serviceCallItemManager").LoadServiceReportData(call, "m", "description", "asc");
            Assert.Equal(toner.Id, Convert.ToInt64(report.Rows.Cast<DataRow>().Single()["tbConfigurationItem_ID"]));
            // Report rows are numbered from 1 in the position column, and the single row links
            // back to the toner item.
            Assert.Equal(1, report.Rows[0]["position"]);

            workflow.SaveServiceCallAndUserConfigurationItemRelation(call.Id, toner.Id);
            // Saving the toner relation twice leaves one link, so copier plus toner give 2, yet
            // the history below shows an Added entry for each save.
            workflow.SaveServiceCallAndUserConfigurationItemRelation(call.Id, toner.Id);
            Assert.Equal(2, items.GetServiceCallConfigurationItemCount(call.Id));
            items.DeleteServiceCallConfigurationItem(items.GetServiceCallConfigurationItem(call, copier).Id);
            // Once the link is gone, the lookup throws instead of returning null.
            Assert.Throws<EmptyResultDataAccessException>(() => items.GetServiceCallConfigurationItem(call, copier));
            Assert.Equal(new[] { "ServiceCall.ConfigurationItemAdded", "ServiceCall.ConfigurationItemAdded", "ServiceCall.ConfigurationItemRemoved" },
                TaskHistory(call).Where(_field => _field.StartsWith("ServiceCall.")));

            // Completing the call takes away the reject option, and closing it makes the call
            // read-only, no longer uncompleted, and final.
            Assert.Equal(1, calls.GetUncompletedServiceCallCount(incident));
            workflow.CompleteServiceCall(call, null);
            Assert.False(workflow.IsPossibilityCompleteReject(call));
            workflow.CloseServiceCall(call);
            Assert.True(workflow.HasReadOnlyStatus(calls.GetServiceCallById(call.Id)));
            Assert.Equal(0, calls.GetUncompletedServiceCallCount(incident));
            Assert.True(calls.AreAllServiceCallsFinal(incident));
        }

        [Fact]
        public void ACallOwnedByAnotherIsNotTakenOver_ARejectedCallIsReadOnlyUntilRestored_AndNewCustomersReachTheFreeCalls()
        {
            Case incident = area.NewCase("Fax ");
            ServiceCall owned = NewCall(incident), free = NewCall(incident);
            // A second user with the mail role and no teams owns this call once it is saved, so
            // assigning it to the agent is refused.
            owned.User = area.Mail.Users.NewUser(new[] { area.Mail.Role }, new SupportTeam[0]);
            workflow.SaveServiceCall(owned);
            Assert.False(workflow.AssignServiceCall(owned));

            Customer first = incident.customer;
            // Moving the case to a new customer with its own company is what the address check
            // below detects.
            incident.customer = area.Mail.NewCustomer(UserArea.Unique("Moved"));
            incident.customer.company = new Company { CompanyName = UserArea.Unique("Moved ") };
            area.Get<ICompanyManager>("companyManager").SaveCompany(incident.customer.company);
            area.Get<ICustomerManager>("customerManager").SaveCustomer(incident.customer, null);
            Assert.True(workflow.CheckIfServiceCallAddressesMustBeUpdated(incident));
            // Only the unowned call takes the new customer. The result lists the ids that were
            // left alone, each after a space, so an owned id of 42 gives ' 42'.
            Assert.Equal(" " + owned.Id, workflow.UpdateServiceCallAddresses(incident));
            Assert.Equal(incident.customer.Id, calls.GetServiceCallById(free.Id).Customer.Id);
            Assert.NotEqual(incident.customer.Id, calls.GetServiceCallById(owned.Id).Customer.Id);

            Searcher searcher = area.Get<Searcher>("searcher");
            ISearch search = searcher.CreateSearch(area.Get<IMetaSearch>("taskMetaSearch"));
            // found requires exactly one row. The second customer filter replaces the first on the
            // same search, since filtering by first then finds the owned call rather than nothing.
            Func<long> found = () => Convert.ToInt64(searcher.Execute(search).Rows.Cast<DataRow>().Single()["tbServiceCall_ID"]);
            calls.CreateServiceCallSearchFilter(search, incident.customer, 0);
            Assert.Equal(free.Id, found());
            calls.CreateServiceCallSearchFilter(search, first, 0);
            Assert.Equal(owned.Id, found());
            // A fresh search, so the customer filters above do not carry over; after the empty
            // Company's filter and the moved company's filter, only the free call is found.
            search = searcher.CreateSearch(area.Get<IMetaSearch>("taskMetaSearch"));
            calls.CreateServiceCallSearchFilter(search, new Company(), 0);
            calls.CreateServiceCallSearchFilter(search, incident.customer.company, 0);
            Assert.Equal(free.Id, found());

            workflow.UnassignServiceCall(owned);
            Assert.Null(calls.GetServiceCallById(owned.Id).User);
            // Once rejected after unassigning, the call is read-only and drops out of the
            // uncompleted count, yet LoadServiceCallsForCase with false still lists it, in
            // creation order.
            workflow.RejectServiceCall(owned, null);
            Assert.True(workflow.HasReadOnlyStatus(calls.GetServiceCallById(owned.Id)));
            Assert.Equal(1, calls.GetUncompletedServiceCallCount(incident));
            Assert.Equal(new[] { owned.Id, free.Id }, calls.LoadServiceCallsForCase(incident, false).Select(_call => _call.Id));
            // Restoring makes the call uncompleted again, so two calls are open and not all are
            // final.
            workflow.RestoreServiceCall(owned);
            Assert.Equal(2, calls.GetUncompletedServiceCallCount(incident));
            Assert.False(calls.AreAllServiceCallsFinal(incident));
        }

        [Fact]
        public void ClosingTheLastCallClosesTheCase_WhenTheSettingSaysSo()
        {
            // CloseCaseWithServiceCalls is a shared global setting, so its value is kept here and
            // put back in finally even if an assertion fails.
            IGlobalSettings settings = area.Get<IGlobalSettings>("globalSettings");
            bool setting = settings.CloseCaseWithServiceCalls;
            settings.CloseCaseWithServiceCalls = true;
            try
            {
                Case incident = area.NewCase("Beamer ");
                ServiceCall first = NewCall(incident), second = NewCall(incident);
                workflow.CloseServiceCall(first);
                // With one call still open the case does not reach status 3; closing the second
                // and last call sets it.
                Assert.NotEqual(3, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).caseStatus);
                workflow.CloseServiceCall(second);
                Assert.Equal(3, area.Get<ICaseManager>("caseManager").GetCaseById(incident.Id).caseStatus);
            }
            finally
            {
                settings.CloseCaseWithServiceCalls = setting;
            }
        }

        [Fact]
        public void ItemQuantitiesFollowTheirTimes_ItemsAreNewOnlyOnce_AndCallsNeedAStoredTaskAndCase()
        {
            Case incident = area.NewCase("Phone ");
            ServiceCall call = NewCall(incident);
            IServiceCallItemManager items = area.Get<IServiceCallItemManager>("serviceCallItemManager");
            // With no DateTo, the given Quantity of 2 is kept, and DateFrom reads back as
            // DateTime.MinValue.
            ServiceCallItem travel = workflow.CreateServiceCallItem(new ServiceCallItem { ServiceCall = call, BoServiceCallItemId = UserArea.Unique("none"), Description = "Travel",
                                                                                          Discriminator = "s", DateFrom = area.Start, Quantity = 2 });
            Assert.Equal(new object[] { "Travel", 2m, DateTime.MinValue }, new object[] { travel.Description, travel.Quantity, items.GetServiceCallItemById(travel.Id).DateFrom });
            // A DateTo one hour before DateFrom yields quantity 0 instead of a negative value.
            ServiceCallItem backwards = workflow.CreateServiceCallItem(new ServiceCallItem { ServiceCall = call, BoServiceCallItemId = "x", Discriminator = "s", DateFrom = area.Start, DateTo = area.Start.AddHours(-1) });
            Assert.Equal(0m, backwards.Quantity);
            // Creating the same, already created item again throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => workflow.CreateServiceCallItem(backwards));

            // A three-hour span from area.Start gives quantity 3.
            ServiceCallItem work = workflow.CreateServiceCallItem(new ServiceCallItem { ServiceCall = call, BoServiceCallItemId = "y", Discriminator = "s", DateFrom = area.Start, DateTo = area.Start.AddHours(3) });
            Assert.Equal(3m, work.Quantity);
            // Saving through items.Save keeps the manual quantity of 5, and DateTo reads back as
            // MinValue.
            work.Quantity = 5;
            items.Save(work);
            Assert.Equal(new object[] { 5m, DateTime.MinValue }, new object[] { items.GetServiceCallItemById(work.Id).Quantity, items.GetServiceCallItemById(work.Id).DateTo });
            // Three items remain, so the positions are 1 to 3 whatever the sort; OrderBy makes the
            // check independent of row order.
            Assert.Equal(new[] { 1, 2, 3 }, items.LoadServiceReportData(call, "s", "quantity", "desc").Rows.Cast<DataRow>().Select(_row => (int)_row["position"]).OrderBy(_position => _position));
            items.DeleteServiceCallItemsByServiceCall(call);
            Assert.Equal(0, items.LoadServiceReportData(call, "s", "quantity", "desc").Rows.Count);

            // CreateServiceCall refuses a task that was never saved and throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => workflow.CreateServiceCall(area.NewTask(TaskType.Malfunction, null, 1), incident));
        }
    }

    /// <summary>
    /// J16: technicians with qualifications, zip codes and appointments.
    /// </summary>
    [Collection("context")]
    public class TechnicianTests
    {
        private readonly TaskArea area;
        /// <summary>
        /// Unique last-name prefix, so searching with Name = names sees only this instance's
        /// technicians.
        /// </summary>
        private readonly string names = UserArea.Unique("Tech");

        public TechnicianTests(ContextFixture _fixture)
        {
            area = new TaskArea(_fixture);
        }

        private Technician NewTechnician(string _zipCode, IList _qualificationIds, params string[] _servedZipCodes)
        {
            Technician technician = new Technician { loginName = UserArea.Unique("tech"), firstName = "Tom", lastName = UserArea.Unique(names), zipCode = _zipCode, currentRole = area.Mail.Role };
            area.Get<IUserManager>("userManager").SaveUser(technician, new ArrayList { area.Mail.Role.Id }, new ArrayList(), null, _qualificationIds, _servedZipCodes.ToList());
            return technician;
        }

        /// <summary>
        /// Adds a qualification with its text in both locales through the translation table.
        /// </summary>
        private long NewQualification(ITechnicianQualificationManager _qualifications, Locale _german, string _english)
        {
            // A new qualification is added as a row of the translation table, and its id is then
            // found by the English text, which the callers make unique.
            DataTable table = _qualifications.GetTechnicianQualificationsForTranslation(area.Mail.Locale.Id, _german.Id);
            DataRow added = table.NewRow();
            added["sourceDescription"] = _english;
            added["destinationDescription"] = "Drucker";
            table.Rows.Add(added);
            _qualifications.SaveChanges(area.Mail.Locale, _german, table);
            return Convert.ToInt64(Row(_qualifications, _german, _english)["tbTechnicianQualification_ID"]);
        }

        private DataRow Row(ITechnicianQualificationManager _qualifications, Locale _german, string _english)
        {
            // Returns null when no row carries the text, as after a deletion.
            return _qualifications.GetTechnicianQualificationsForTranslation(area.Mail.Locale.Id, _german.Id).Rows.Cast<DataRow>().SingleOrDefault(_row => Equals(_row["sourceDescription"], _english));
        }

        private TechnicianAppointment Book(Technician _technician, double _hours, Case _incident)
        {
            // The appointment runs from area.Start for _hours and is saved for the case under the
            // area's mandator.
            TechnicianAppointment appointment = new TechnicianAppointment { Title = "Repair", user = _technician, Mandator = area.Mandator, dateStart = area.Start, dateEnd = area.Start.AddHours(_hours) };
            area.Get<ITechnicianAppointmentManager>("technicianAppointmentManager").SaveOrUpdate(appointment, _incident);
            return appointment;
        }

        [Fact]
        public void J16_ATechnicianWithQualificationAndZipCodesIsFoundAndGetsAnAppointment()
        {
            ITechnicianQualificationManager qualifications = area.Get<ITechnicianQualificationManager>("technicianQualificationManager");
            Locale german = area.Mail.NewLocale("de");
            string printers = UserArea.Unique("Printers ");
            long printerId = NewQualification(qualifications, german, printers);
            // serving lives in 20095 but serves 10115; near lives in 10117 and serves no codes.
            Technician serving = NewTechnician("20095", new ArrayList { printerId }, "10115");
            Technician near = NewTechnician("10117", null);

            ITechnicianManager technicians = area.Get<ITechnicianManager>("technicianManager");
            Assert.Equal(new[] { "10115" }, technicians.GetTechnicianZipCodes(serving.Id).Rows.Cast<DataRow>().Select(_row => (string)_row["zipCode"]));
            // With no served codes, the lookup returns null rather than an empty table.
            Assert.Null(technicians.GetTechnicianZipCodes(near.Id));
            Assert.Equal(new[] { printerId }, qualifications.GetAssignedUserQualifications(serving).Cast<TechnicianQualification>().Select(_qualification => _qualification.Id));
            Assert.DoesNotContain(printerId, qualifications.GetAvailableUserQualifications(serving).Cast<TechnicianQualification>().Select(_qualification => _qualification.Id));
            DataTable found = technicians.GetTechnicians(new TechnicianSearchParams { Name = names, ZipCode = "10115" });
            // The zip search returns both technicians, marking the one that serves 10115 with true
            // and leaving the other as DBNull; Rows.Find looks rows up by user id.
            Assert.Equal(new object[] { true, DBNull.Value }, new[] { serving.Id, near.Id }.Select(_id => found.Rows.Find(_id)["highlight"]));
            Assert.Equal(serving.Id, Convert.ToInt64(technicians.GetTechnicians(new TechnicianSearchParams { Name = names, QualificationID = printerId }).Rows.Cast<DataRow>().Single()["tbUser_ID"]));

            Case incident = area.NewCase("Printer ");
            TechnicianAppointment appointment = Book(serving, 2, incident);
            ITechnicianAppointmentManager appointments = area.Get<ITechnicianAppointmentManager>("technicianAppointmentManager");
            // A newly booked appointment starts as proposed.
            Assert.Equal(TaskStatus.proposed, appointments.GetById(appointment.Id).status);
            DataRow booked = appointments.GetByTechnicianIdAndDay(new TaskSearchParam { TechnicianId = serving.Id, DateStart = area.Start.Date }, area.Agent).Rows.Cast<DataRow>().Single();
            Assert.Equal(incident.boSupportCaseId, booked["boSupportCaseId"]);
            DataRow day = appointments.GetDayData(new TechnicianSearchParams { Name = names, ZipCode = "10115", DateStart = area.Start }, area.Agent).Rows.Find(serving.Id);
            // The two booked hours appear as 120 minutes for the day.
            Assert.Equal(120m, Convert.ToDecimal(day["bookedMinutes"]));
            // A task from hour 1 to hour 3 overlaps the booking from hour 0 to hour 2, but a task
            // from hour 2 to hour 3 only meets its end and is not counted, so touching ends do not
            // overlap.
            Assert.True(appointments.CheckTechnicianAppointmentOverlapping(new Task { dateStart = area.Start.AddHours(1), dateEnd = area.Start.AddHours(3) }, serving.Id, area.Mandator.Id));
            Assert.False(appointments.CheckTechnicianAppointmentOverlapping(new Task { dateStart = area.Start.AddHours(2), dateEnd = area.Start.AddHours(3) }, serving.Id, area.Mandator.Id));
        }

        [Fact]
        public void AQualificationIsTranslatedAndDeletedWithItsTextsAndAssignments_OnlyTechniciansHoldOne()
        {
            ITechnicianQualificationManager qualifications = area.Get<ITechnicianQualificationManager>("technicianQualificationManager");
            Locale german = area.Mail.NewLocale("de");
            string copiers = UserArea.Unique("Copiers ");
            long id = NewQualification(qualifications, german, copiers);
            Technician technician = NewTechnician("80331", new ArrayList { id });
            // The agent is not a technician, so this update leaves it with no qualifications.
            qualifications.UpdateAssignedUserQualifications(area.Agent, new ArrayList { id });
            Assert.Empty(qualifications.GetAssignedUserQualifications(area.Agent));

            DataTable table = qualifications.GetTechnicianQualificationsForTranslation(area.Mail.Locale.Id, german.Id);
            // Translations are edited in the fetched table and saved whole with SaveChanges, which
            // applies changed and deleted rows alike.
            table.Rows.Cast<DataRow>().Single(_row => Equals(_row["sourceDescription"], copiers))["destinationDescription"] = "Kopierer";
            qualifications.SaveChanges(area.Mail.Locale, german, table);
            Assert.Equal("Kopierer", Row(qualifications, german, copiers)["destinationDescription"]);

            table = qualifications.GetTechnicianQualificationsForTranslation(area.Mail.Locale.Id, german.Id);
            table.Rows.Cast<DataRow>().Single(_row => Equals(_row["sourceDescription"], copiers)).Delete();
            qualifications.SaveChanges(area.Mail.Locale, german, table);
            // Deleting the row removed the qualification together with its texts and its
            // assignment, so GetById now throws.
            Assert.Null(Row(qualifications, german, copiers));
            Assert.Empty(qualifications.GetAssignedUserQualifications(technician));
            Assert.Throws<EmptyResultDataAccessException>(() => qualifications.GetById(id));
        }

        [Fact]
        public void ADayBookedAboveTheMandatorsOccupationLevelIsReported()
        {
            Technician technician = NewTechnician("04109", null);
            Book(technician, 2, area.NewCase("Printer "));
            ITechnicianAppointmentManager appointments = area.Get<ITechnicianAppointmentManager>("technicianAppointmentManager");
            // An unsaved Mandator carrying the real id and level 3 makes the check below use that
            // level.
            Mandator mandator = new Mandator { maxOccupationLevel = 3 };
            mandator.Id = area.Mandator.Id;
            Func<double, double, bool> exceeded = (_from, _hours) => appointments.CheckTechnicianAppointmentsLevelOfOccupationExceeded(
                new Task { dateStart = area.Start.AddHours(_from), dateEnd = area.Start.AddHours(_from + _hours) }, area.Start.Date, area.Start.Date.AddDays(1), technician.Id, mandator);
            // With 2 hours booked, one more hour totals 3 and stays within level 3, while 1.5
            // hours totals 3.5 and exceeds it, as does a 24-hour task.
            Assert.False(exceeded(3, 1));
            Assert.True(exceeded(3, 1.5));
            Assert.True(exceeded(3, 24));
        }
    }
}
