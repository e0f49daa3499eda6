/*
 * Runs the configuration item services against the shared context fixture. Each test builds its
 * own tenant through CiTenant, which saves a fresh mandator, makes a new customer of it the
 * current user with the given right names, and then creates items and user links under that
 * tenant. Results are read back through the managers, mostly as DataTables; the Ids and
 * HistoryFields helpers pull the id and history columns out of those tables. Every tenant and name
 * gets a unique tail, so tests in the collection don't collide on values that must be unique.
 * Changing rights partway through a test goes through CiTenant.Enter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using CalsaVel.UI;
using CalsaVel.UI.Controller;
using CalsaVel.UI.Model;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// A new mandator and a customer of it logged in as the current user, with the rights given, as
    /// a caller of the configuration item managers sets them.
    /// </summary>
    internal class CiTenant
    {
        public readonly ContextFixture Fixture;
        /// <summary>
        /// A GUID in "N" form is 32 hex digits, so no two tenants share a mandator business id.
        /// </summary>
        public readonly Mandator Mandator = new Mandator { boMandatorId = "ci-" + Guid.NewGuid().ToString("N") };
        /// <summary>
        /// The customer made current by the constructor. Tests link items to him and enter as him
        /// again with other rights.
        /// </summary>
        public readonly Customer User;

        /// <summary>
        /// The order matters. The mandator is saved first so that the role built on it points to a
        /// stored mandator. The role is set before Enter, so items saved afterwards can be bound to
        /// this mandator, as the saving test checks.
        /// </summary>
        public CiTenant(ContextFixture _fixture, params string[] _rights)
        {
            Fixture = _fixture;
            _fixture.Get<IMandatorManager>("mandatorManager").SaveMandator(Mandator);
            User = NewCustomer();
            // The role is not saved. It only carries the mandator for the current user.
            User.currentRole = new Role { mandator = Mandator };
            Enter(User, _rights);
        }

        /// <summary>
        /// The customer is saved but not made current; Enter does that when a test needs it.
        /// </summary>
        public Customer NewCustomer()
        {
            Customer customer = new Customer { loginName = UserArea.Unique("ci"), firstName = "Ida", lastName = UserArea.Unique("Lind") };
            Fixture.Get<ICustomerManager>("customerManager").SaveCustomer(customer, null);
            return customer;
        }

        /// <summary>
        /// Replaces the thread's current user and principal. With no rights given the principal has
        /// no roles, which is how the visibility tests drop CI.Display.All.
        /// </summary>
        public void Enter(User _user, params string[] _rights)
        {
            new UserArea(Fixture).ActAs(_user, _rights);
        }

        public ConfigurationItem NewItem(string _name)
        {
            // The item starts as UNCHANGED with a unique business id. Saving it here already
            // counts as one change and writes a Created history entry, as the saving test shows.
            ConfigurationItem item = new ConfigurationItem { boConfigurationItemId = UserArea.Unique("CI-"), name = _name, status = ConfigurationItemStatus.UNCHANGED };
            Fixture.Get<IConfigurationItemManager>("configurationItemManager").SaveConfigurationItem(item);
            return item;
        }

        /// <summary>
        /// The relation type is stored as given. These tests use "ASP" for a contact person, "POS"
        /// for a location and an empty string for a plain link, as the controller test pairs them.
        /// </summary>
        public UserConfigurationItem Link(ConfigurationItem _item, User _user, string _relationType)
        {
            UserConfigurationItem link = new UserConfigurationItem { ConfigurationItem = _item, User = _user, RelationType = _relationType };
            Fixture.Get<IUserConfigurationItemManager>("userConfigurationItemManager").Save(link);
            return link;
        }
    }

    /// <summary>
    /// Joining the "context" collection makes xUnit share one ContextFixture with the other classes
    /// of that collection and run them one after another.
    /// </summary>
    [Collection("context")]
    public class ConfigurationItemTests
    {
        private readonly ContextFixture fixture;
        private readonly IConfigurationItemManager manager;
        private readonly IConfigurationItemHistoryManager history;

        /// <summary>
        /// xUnit builds a new instance for each test, so the managers are fetched again from the
        /// shared fixture for every test.
        /// </summary>
        public ConfigurationItemTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            manager = _fixture.Get<IConfigurationItemManager>("configurationItemManager");
            history = _fixture.Get<IConfigurationItemHistoryManager>("configurationItemHistoryManager");
        }

        /// <summary>
        /// Returns the field column of the item's history rows in the order the history manager
        /// gives them. The assertions expect the newest entry first, e.g. ParentOf before Created.
        /// </summary>
        private List<string> HistoryFields(ConfigurationItem _item)
        {
            return history.GetConfigurationItemHistoryEntriesForCI(_item.Id).Rows.Cast<DataRow>().Select(_row => (string)_row["field"]).ToList();
        }

        /// <summary>
        /// Convert.ToInt64 accepts whatever numeric type the id column comes back as, so the result
        /// compares directly with long ids.
        /// </summary>
        private static List<long> Ids(DataTable _table)
        {
            return _table.Rows.Cast<DataRow>().Select(_row => Convert.ToInt64(_row["tbConfigurationItem_ID"])).ToList();
        }

        [Fact]
        public void ItemsAreCreatedRelatedFoundAndTheirHistoryWritten()
        {
            // Only CI.Display.All is granted, so searches are not narrowed to items linked to the
            // user.
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            string name = UserArea.Unique("Server ");
            // The disk's name starts with the server's name, so a name search alone matches both.
            ConfigurationItem server = tenant.NewItem(name);
            ConfigurationItem disk = tenant.NewItem(name + " disk");

            // With 1 and 0 as the last arguments the first item becomes the child: the disk is
            // found below the server and the server above the disk.
            manager.CreateConfigurationItemRelation(disk, server, 1, 0);

            Assert.Equal(new[] { disk.Id }, Ids(manager.FindConfigurationItemChildRelations(server, "name", "ASC")));
            Assert.Equal(new[] { server.Id }, Ids(manager.FindConfigurationItemParentRelations(disk, "name", "ASC")));
            // The top-level item above the disk is the server, its only ancestor.
            Assert.Equal(new object[] { server }, manager.GetTopLevelConfigurationItems(disk).Cast<object>());
            // OnlyTopLevelCIs removes the disk from the name match and leaves the server.
            DataTable found = manager.FindConfigurationItems(new ConfigurationItemSearchParams { Name = name, OnlyTopLevelCIs = true });
            Assert.Equal(new[] { server.Id }, Ids(found));
            // Making the relation wrote a ParentOf entry on the parent, newer than its Created
            // entry.
            Assert.Equal(new[] { "ConfigurationItemHistory.ParentOf", "ConfigurationItemHistory.Created" }, HistoryFields(server));
            // Row 0 is that newest entry, and its change text names the child by its business id.
            Assert.Equal(disk.boConfigurationItemId, history.GetConfigurationItemHistoryEntriesForCI(server.Id).Rows[0]["changeText"]);
        }

        [Fact]
        public void ARelationThatExistsClosesACycleOrHasAnUnknownDirectionIsRefused()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            // With 0 and 1 the second item becomes the child, which builds the chain a, b, c. The
            // checks at the end confirm that a has no parent and that c is b's only child.
            ConfigurationItem a = tenant.NewItem("a"), b = tenant.NewItem("b"), c = tenant.NewItem("c");
            manager.CreateConfigurationItemRelation(a, b, 0, 1);
            manager.CreateConfigurationItemRelation(b, c, 0, 1);

            // Putting c above a would close the loop a, b, c.
            Assert.Throws<ConigurationItemRelationInvalidException>(() => manager.CreateConfigurationItemRelation(c, a, 0, 1));
            // Linking a and c with 0 and 0 is refused as well, because a already sits two levels
            // above c.
            Assert.Throws<ConigurationItemRelationInvalidException>(() => manager.CreateConfigurationItemRelation(a, c, 0, 0));
            // a and b are already related, so a relation in the other direction is refused.
            Assert.Throws<ConigurationItemRelationInvalidException>(() => manager.CreateConfigurationItemRelation(b, a, 0, 1));
            // An item cannot be related to itself.
            Assert.Throws<ConigurationItemRelationInvalidException>(() => manager.CreateConfigurationItemRelation(a, a, 0, 1));
            // 2 is not accepted as a direction value, so even the fresh item d cannot be linked
            // this way.
            Assert.Throws<ConigurationItemRelationInvalidException>(() => manager.CreateConfigurationItemRelation(a, tenant.NewItem("d"), 0, 2));

            // None of the refused calls left a relation behind: a still has no parent, and b still
            // has only c below it.
            Assert.Empty(manager.FindConfigurationItemParentRelations(a, null, null).Rows);
            Assert.Equal(new[] { c.Id }, Ids(manager.FindConfigurationItemChildRelations(b, null, null)));
        }

        [Fact]
        public void SavingBindsANewItemToTheTenantCountsChangesAndKeepsTheBusinessIdUnique()
        {
            // NewItem already saved the item once, so saving it again makes two changes.
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ConfigurationItem item = tenant.NewItem("router");
            manager.SaveConfigurationItem(item);

            ConfigurationItem loaded = manager.GetConfigurationItemById(item.Id);
            // The item was saved without a mandator, so its mandator comes from the current user's
            // role.
            Assert.Equal(tenant.Mandator.Id, loaded.mandator.Id);
            Assert.Equal(2, loaded.numberChanges);
            // dateCreated is expected to be set by the save rather than left at the default.
            Assert.NotEqual(DateTime.MinValue, loaded.dateCreated);
            // Newest first: the second save logged Saved and the first logged Created.
            Assert.Equal(new[] { "ConfigurationItemHistory.Saved", "ConfigurationItemHistory.Created" }, HistoryFields(item));
            Assert.Equal(item.Id, manager.GetConfigurationItemByBoId(item.boConfigurationItemId).Id);
            // False means the business id is already taken in the current tenant.
            Assert.False(manager.IsConfigurationItemBoIdUnique(item.boConfigurationItemId));
            // A new tenant's user becomes current. In that tenant the same business id counts as
            // free, so uniqueness is checked per mandator.
            new CiTenant(fixture, "CI.Display.All");
            Assert.True(manager.IsConfigurationItemBoIdUnique(item.boConfigurationItemId));
        }

        [Fact]
        public void ADeletedItemKeepsItsRowButLosesItsRelationsAndLeavesTheTopLevel()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ConfigurationItem parent = tenant.NewItem("rack"), child = tenant.NewItem("blade");
            // With 0 and 0 the blade goes below the rack, so before the delete only the rack is
            // top-level.
            manager.CreateConfigurationItemRelation(child, parent, 0, 0);
            Assert.Equal(new[] { parent.Id }, manager.GetAllTopLevelConfigurationItems().Cast<ConfigurationItem>().Select(_item => _item.Id));

            // The delete is expected to keep the row with status DELETED and to drop the item's
            // relations. The blade therefore loses its parent and becomes top-level itself.
            manager.DeleteConfigurationItemWithoutDeletingRelationBetweenConfigurationItemAndSupportCategory(parent);

            Assert.Equal(ConfigurationItemStatus.DELETED, manager.GetConfigurationItemById(parent.Id).status);
            Assert.Empty(manager.FindConfigurationItemParentRelations(child, null, null).Rows);
            Assert.Equal(new[] { child.Id }, manager.GetAllTopLevelConfigurationItems().Cast<ConfigurationItem>().Select(_item => _item.Id));
        }

        [Fact]
        public void WithoutTheRightToSeeAllItemsAUserFindsOnlyThoseLinkedToHimOrHisCompany()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            string name = UserArea.Unique("Laptop ");
            ConfigurationItem own = tenant.NewItem(name + " own"), ofCompany = tenant.NewItem(name + " company");
            // A third item linked to nobody, which only CI.Display.All can find.
            tenant.NewItem(name + " other");
            Company company = new Company { CompanyName = UserArea.Unique("Firm ") };
            fixture.Get<ICompanyManager>("companyManager").SaveCompany(company);
            tenant.Link(own, tenant.User, "");
            // This link names the company instead of a user.
            fixture.Get<IUserConfigurationItemManager>("userConfigurationItemManager").Save(new UserConfigurationItem { ConfigurationItem = ofCompany, Company = company, RelationType = "" });
            // The company is set on the tenant's user before the test enters as him again below.
            tenant.User.company = company;
            ConfigurationItemSearchParams search = new ConfigurationItemSearchParams { Name = name };

            // With CI.Display.All all three items that match the name are found.
            Assert.Equal(3, manager.FindConfigurationItems(search).Rows.Count);
            // Entering again with no rights limits the search to items linked to the user himself.
            tenant.Enter(tenant.User);
            Assert.Equal(new[] { own.Id }, Ids(manager.FindConfigurationItems(search)));
            // CI.Display.MyCompany adds the items linked to the user's company.
            tenant.Enter(tenant.User, "CI.Display.MyCompany");
            Assert.Equal(new[] { ofCompany.Id, own.Id }, Ids(manager.FindConfigurationItems(search)));
        }

        [Fact]
        public void TheSearchEngineFindsTheItemsOfAUserAndOnlyThoseOfHisTenantThatHeMaySee()
        {
            // The other tenant is made first and holds an item the tested tenant must not reach.
            // Building the tested tenant afterwards leaves its user current.
            CiTenant stranger = new CiTenant(fixture, "CI.Display.All");
            ConfigurationItem foreign = stranger.NewItem("foreign");
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            string name = UserArea.Unique("Switch ");
            ConfigurationItem linked = tenant.NewItem(name + " a"), unlinked = tenant.NewItem(name + " b");
            tenant.Link(linked, tenant.User, "");
            // The unlinked item is soft-deleted and has no link, so the user searches below leave
            // it out.
            manager.DeleteConfigurationItemWithoutDeletingRelationBetweenConfigurationItemAndSupportCategory(unlinked);
            SortCommand byName = new SortCommand("name", System.ComponentModel.ListSortDirection.Ascending);

            // Whichever way the boolean argument is set, only the linked item comes back.
            Assert.Equal(new[] { linked.Id }, Ids(manager.GetConfigurationItemsOfUser(tenant.User.Id, name, true, byName)));
            Assert.Equal(new[] { linked.Id }, Ids(manager.GetConfigurationItemsOfUser(tenant.User.Id, name, false, byName)));
            // With CI.Display.All, access is granted even to the deleted unlinked item of the
            // user's own tenant, but not to the other tenant's item.
            Assert.True(manager.CheckIfCurrentUserHasRightToAccessConfigurationItem(unlinked.Id));
            Assert.False(manager.CheckIfCurrentUserHasRightToAccessConfigurationItem(foreign.Id));
            // Without rights, access follows the links: the linked item is allowed and the
            // unlinked one is not.
            tenant.Enter(tenant.User);
            Assert.True(manager.CheckIfCurrentUserHasRightToAccessConfigurationItem(linked.Id));
            Assert.False(manager.CheckIfCurrentUserHasRightToAccessConfigurationItem(unlinked.Id));
        }

        [Fact]
        public void AContactPersonOrLocationLinkIsExclusivePerItemAndLinksWriteHistory()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            IUserConfigurationItemManager links = fixture.Get<IUserConfigurationItemManager>("userConfigurationItemManager");
            ConfigurationItem printer = tenant.NewItem("printer");
            Customer first = tenant.NewCustomer(), second = tenant.NewCustomer();
            UserConfigurationItem firstLink = tenant.Link(printer, first, "ASP");
            // Linking a second contact person with "ASP" to the same printer takes the relation
            // type away from the first link.
            tenant.Link(printer, second, "ASP");

            // The first link survives, but with an empty relation type.
            Assert.Equal("", links.GetById(firstLink.Id).RelationType);
            // The only contact or location link left is the second customer's.
            Assert.Equal(second.Id, links.GetContactPersonAndLocationUserCIByConfigurationItemId(printer.Id).Single().User.Id);
            // The first customer still has his link, now without a type.
            Assert.Equal(new[] { firstLink.Id }, links.GetUserConfigurationItemsRelatedToUser(first).Cast<UserConfigurationItem>().Select(_link => _link.Id));

            links.DeleteByUserIdConfigurationItemId(first.Id, printer.Id);

            // Deleting by user and item removed only the first customer's link.
            Assert.Single(links.GetByConfigurationItemId(printer.Id));
            // Newest first: the unassignment, the two assignments, then the creation.
            Assert.Equal(new[] { "ConfigurationItemHistory.UnAssigned", "ConfigurationItemHistory.Assigned", "ConfigurationItemHistory.Assigned", "ConfigurationItemHistory.Created" },
                         HistoryFields(printer));
        }

        [Fact]
        public void ItemsAreLinkedToCasesWithValuesOfTheirOwnAndUnlinkedAgain()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ISupportCaseConfigurationItemManager caseItems = fixture.Get<ISupportCaseConfigurationItemManager>("supportCaseConfigurationItemManager");
            ICaseAndConfigurationItemRelationManager relations = fixture.Get<ICaseAndConfigurationItemRelationManager>("caseAndConfigurationItemRelationManager");
            ICustomAttributeManager attributes = fixture.Get<ICustomAttributeManager>("customAttributeManager");
            // The template's owner class ties its attributes to case-item links, so the values
            // land on the link's attribute header.
            CustomAttributeTemplate slot = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("slot"), ownerClass = OwnerClass.SupportCaseConfigurationItem, uiElement = "TextBox" };
            fixture.Get<ICustomAttributeTemplateManager>("customAttributeTemplateManager").SaveCustomAttributeTemplate(slot);
            Case incident = new Case { problemTitle = UserArea.Unique("Printer jam ") };
            // The case is saved straight through the persistence template, which gives it an id
            // for the lookups by case.
            fixture.Get<Domain.PersistenceSupport.IPersistenceTemplate>("persistenceTemplate").SaveObject(incident);
            ConfigurationItem printer = tenant.NewItem("printer"), tray = tenant.NewItem("tray");
            SupportCaseConfigurationItem link = new SupportCaseConfigurationItem { SupportCase = incident, ConfigurationItem = printer };

            // The printer is attached through the case-item manager together with one attribute
            // value.
            caseItems.Save(link, new ArrayList { new CustomAttribute { CustomAttributeTemplate = slot, Value = "slot 2" } });
            // The tray is attached through the plain relation manager, so it gets no case-item
            // link row of its own.
            relations.AddCaseAndConfigurationItemRelation(incident, tray);

            // Only case-item links count as assigned, so the tray is missing from this table.
            DataTable assigned = manager.GetAssignedConfigurationItemsForCase(incident.Id);
            Assert.Equal(new[] { printer.Id }, Ids(assigned));
            // The row also carries the id of the link row, which equals the saved link's id.
            Assert.Equal(link.Id, Convert.ToInt64(assigned.Rows[0]["tbSupportCaseConfigurationItem_ID"]));
            Assert.Equal("slot 2", attributes.SearchSupportCaseConfigurationItemCustomAttributesByCaseIDs(new ArrayList { incident.Id }).Rows[0]["value"]);
            // The case's items come from both kinds of attachment. The ids are sorted because
            // their order is not part of the expectation.
            Assert.Equal(new[] { printer.Id, tray.Id }, manager.GetConfigurationItemsOfCase(incident).Cast<ConfigurationItem>().Select(_item => _item.Id).OrderBy(_id => _id));

            // Each kind of attachment has to be removed through its own manager before the case
            // has no items left.
            caseItems.DeleteByCollection(caseItems.LoadAllSupportCaseConfigurationItemsOfCase(incident));
            relations.DeleteAllConfigurationItemsRelationsByCase(incident);

            Assert.Empty(manager.GetConfigurationItemsOfCase(incident));
            Assert.Empty(caseItems.LoadAllSupportCaseConfigurationItemsOfCi(printer));
            // The attribute values under the link's header were removed along with the link.
            Assert.Empty(attributes.GetCustomAttributesByCustomAttributeHeaderId(link.CustomAttributeHeader.Id));
        }

        [Fact]
        public void SystemAllocationItemsAreKeptPerItemAndDay()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ISystemAllocationItemManager allocations = fixture.Get<ISystemAllocationItemManager>("systemAllocationItemManager");
            ConfigurationItem host = tenant.NewItem("host");
            // The allocation is saved at 8:00 on its day.
            DateTime day = new DateTime(2021, 5, 3, 8, 0, 0);
            SystemAllocationItem allocation = new SystemAllocationItem { configurationItem = host, dateItem = day, description = "maintenance" };
            allocations.SaveSystemAllocationItem(allocation);

            // A lookup nine hours later on the same day still finds it, so matching is by day.
            Assert.Equal(allocation.Id, allocations.GetSystemAllocationItemByConfigurationItemAndDate(host, day.AddHours(9)).Id);
            // A range from the day before to the day after contains it; a range that starts the
            // next day does not.
            Assert.Single(allocations.GetSystemAllocationItemsByConfigurationItemsAndDates(new ArrayList { host }, day.AddDays(-1), day.AddDays(1)));
            Assert.Empty(allocations.GetSystemAllocationItemsByConfigurationItemsAndDates(new ArrayList { host }, day.AddDays(1), day.AddDays(2)));
            // An unknown task id gives null rather than an exception.
            Assert.Null(allocations.GetSystemAllocationItemByTaskId(-1));

            allocations.DeleteSystemAllocationItem(allocation);
            Assert.Empty(allocations.GetSystemAllocationItemsByConfigurationItemsAndDates(new ArrayList { host }, day.AddDays(-1), day.AddDays(1)));
        }

        [Fact]
        public void ClassificationsHoldItemsWithDescriptionsAndAUniqueTypeOnlyOnce()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            IClassificationManager classifications = fixture.Get<IClassificationManager>("classificationManager");
            IClassificationItemManager items = fixture.Get<IClassificationItemManager>("classificationItemManager");
            Classification storage = new Classification { BoClassificationId = UserArea.Unique("Store "), ClassificationType = ClassificationType.MaterialStorageLocation };
            // AllowSaving is checked before saving, and for a type with no classification yet it
            // allows the save.
            Assert.True(classifications.AllowSaving(storage));
            classifications.SaveClassification(storage);
            Locale locale = new Locale { boLocaleId = UserArea.Unique("l") };
            fixture.Get<Domain.PersistenceSupport.IPersistenceTemplate>("persistenceTemplate").SaveObject(locale);
            ClassificationItem shelf = new ClassificationItem { BoClassificationItemId = "shelf", Classification = storage };
            // A description is fetched for an item that is not yet saved, then saved together with
            // the item in one call.
            Description description = items.GetClassificationItemDescription(shelf, locale);
            description.description = "Shelf 4";
            items.SaveClassificationItemWithDescription(shelf, description);

            // Saving bound the classification to the tenant's mandator.
            Assert.Equal(tenant.Mandator.Id, classifications.GetClassificationById(storage.Id).Mandator.Id);
            Assert.Equal(new[] { storage.Id }, classifications.GetClassificationsByType(ClassificationType.MaterialStorageLocation).Cast<Classification>().Select(_c => _c.Id));
            Assert.Equal("Shelf 4", items.GetClassificationItemDescription(shelf, locale).description);
            Assert.Equal("Shelf 4", items.SearchClassificationItemsWithDescriptionByClassification(storage, locale, null, null).Rows[0]["description"]);
            // The saved classification may be saved again, but a second classification of the same
            // type may not.
            Assert.True(classifications.AllowSaving(storage));
            Assert.False(classifications.AllowSaving(new Classification { BoClassificationId = "second", ClassificationType = ClassificationType.MaterialStorageLocation }));

            // Deleting the classification takes its items with it.
            classifications.DeleteClassification(storage);
            Assert.Empty(items.GetClassificationItemsByClassification(storage));
            Assert.Empty(classifications.GetClassificationsByType(ClassificationType.MaterialStorageLocation));
        }

        [Fact]
        public void TheWorkflowSavesAnItemsAndItsUserLinksAttributesApart()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ICustomAttributeTemplateManager templates = fixture.Get<ICustomAttributeTemplateManager>("customAttributeTemplateManager");
            ICustomAttributeManager attributes = fixture.Get<ICustomAttributeManager>("customAttributeManager");
            // Two templates with different owner classes: one for the item itself and one for its
            // link to a user.
            CustomAttributeTemplate serial = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("serial"), ownerClass = OwnerClass.ConfigurationItem, uiElement = "TextBox" };
            CustomAttributeTemplate seat = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("seat"), ownerClass = OwnerClass.UserConfigurationItem, uiElement = "TextBox" };
            templates.SaveCustomAttributeTemplate(serial);
            templates.SaveCustomAttributeTemplate(seat);
            ConfigurationItem phone = tenant.NewItem("phone");
            Customer owner = tenant.NewCustomer();

            // The workflow manager links the phone to the owner and splits the attribute list by
            // owner class between the item and the new link.
            fixture.Get<IConfigurationItemWorkflowManager>("configurationItemWorkflowManager").SaveRelation(phone.Id, owner.Id, new ArrayList
            {
                new CustomAttribute { CustomAttributeTemplate = serial, Value = "SN-1" },
                new CustomAttribute { CustomAttributeTemplate = seat, Value = "4.12" }
            });

            ConfigurationItem saved = manager.GetConfigurationItemById(phone.Id);
            // Only the serial value sits under the item's header.
            Assert.Equal("SN-1", attributes.GetCustomAttributesByCustomAttributeHeader(saved.CustomAttributeHeader).Single().Value);
            UserConfigurationItem link = fixture.Get<IUserConfigurationItemManager>("userConfigurationItemManager").GetByUserAndConfigurationItem(owner, phone);
            // Only the seat value sits under the link's header.
            Assert.Equal("4.12", attributes.GetCustomAttributesByCustomAttributeHeader(link.CustomAttributeHeader).Single().Value);
            // Saving the link's attribute wrote one attribute history row for the link.
            Assert.Equal(1, fixture.Get<ICustomAttributeHistoryManager>("customAttributeHistoryManager").GetCustomAttributeHistoryEntriesForRelatedObject(link.Id, OwnerClass.UserConfigurationItem).Rows.Count);
            // This form of Assert.Single checks that exactly one entry equals Assigned; the
            // history may still hold other entries such as Created.
            Assert.Single(HistoryFields(phone), "ConfigurationItemHistory.Assigned");
        }

        /// <summary>
        /// A minimal view. The controller assigns Model and the assertions read it; UpdateModel has
        /// nothing to copy.
        /// </summary>
        private class View : IView<ApplyCustomersFromCIModel>
        {
            public ApplyCustomersFromCIModel Model { get; set; }

            public void UpdateModel()
            {
            }
        }

        [Fact]
        public void TheContactAndLocationOfAnItemAreOfferedAsTheCasesCustomerWhereTheyDiffer()
        {
            CiTenant tenant = new CiTenant(fixture, "CI.Display.All");
            ApplyCustomerFromCIController controller = fixture.Get<ApplyCustomerFromCIController>("applyCustomerFromCIController");
            ConfigurationItem copier = tenant.NewItem("copier");
            Customer contact = tenant.NewCustomer(), location = tenant.NewCustomer();
            // The copier gets a contact person ("ASP") and a location ("POS").
            tenant.Link(copier, contact, "ASP");
            tenant.Link(copier, location, "POS");
            View view = new View();

            // The case's customer already is the contact, so only the location is offered.
            controller.SetModel(view, new Case { customer = contact }, copier.Id);
            Assert.Null(view.Model.ContactPerson);
            Assert.Equal(location.lastName, view.Model.Location.lastName);

            // Here the customer differs from the contact, and the delivery customer already is the
            // location, so only the contact is offered.
            controller.SetModel(view, new Case { customer = tenant.User, customerDelivery = location }, copier.Id);
            Assert.Equal(contact.Id, view.Model.ContactPerson.Id);
            Assert.Null(view.Model.Location);
        }
    }
}
