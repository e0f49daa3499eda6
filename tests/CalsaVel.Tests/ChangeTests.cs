using System;
using System.Collections;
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
    /// A mandator of its own with a change manager (the current user) and a processor, and change
    /// categories of the mandator, made through the context.
    /// </summary>
    internal class ChangeArea
    {
        public readonly UserArea Users;
        public readonly Mandator Mandator;
        public readonly Role Role;
        public readonly User Manager;
        public readonly User Processor;

        public ChangeArea(ContextFixture _fixture, params string[] _rights)
        {
            Users = new UserArea(_fixture);
            Mandator = Users.NewMandator();
            Role = Users.NewRole(Mandator, false);
            Manager = Users.NewUser(new[] { Role }, new SupportTeam[0]);
            Processor = Users.NewUser(new[] { Role }, new SupportTeam[0]);
            Users.ActAs(Manager, _rights);
        }

        public T Get<T>(string _name)
        {
            return Users.Get<T>(_name);
        }

        /// <summary>
        /// Change categories have no manager that saves them; they are set up data.
        /// </summary>
        public ChangeCategory NewCategory(int _category, bool _releaseByOwner)
        {
            ChangeCategory category = new ChangeCategory { boChangeCategoryId = UserArea.Unique("CC"), category = _category, releaseByOwner = _releaseByOwner, mandator = Mandator };
            Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(category);
            return category;
        }

        public ForwardScheduleOfChanges NewSchedule(string _title)
        {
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

        public ChangeTests(ContextFixture _fixture)
        {
            area = new ChangeArea(_fixture, "RFC.Manage", "Change.Manage", "RFC.Display.Private", "Change.Display.Private");
        }

        [Fact]
        public void CategoriesAreThoseOfTheMandator_TemplatesAreFoundByCategoryAndBusinessId()
        {
            ChangeCategory auto = area.NewCategory(ChangeCategory.CATEGORY_AUTO, false);
            ChangeCategory normal = area.NewCategory(1, true);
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
            Assert.Equal(new[] { "A", "B" }, templates.GetChangeTemplatesOfCategory0().Cast<ChangeTemplate>().Select(_template => _template.title));
            Assert.Equal(template.Id, templates.GetChangeTemplateByBoChangeTemplateID(template.boChangeTemplateId).Id);
            templates.DeleteChangeTemplate(template);
            Assert.Throws<EmptyResultDataAccessException>(() => templates.GetChangeTemplateById(template.Id));
        }

        [Fact]
        public void WithoutACategory0TheMandatorHasNoAutomaticTemplates()
        {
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
            area = new ChangeArea(_fixture, "Change.Manage");
            schedules = area.Get<IForwardScheduleOfChangesManager>("forwardScheduleOfChangesManager");
            releases = area.Get<IReleaseManager>("releaseManager");
        }

        [Fact]
        public void J8_AReleaseIsSavedWithItsChangesAndOnDeleteLetsThemGo()
        {
            Release release = new Release { title = UserArea.Unique("Release "), dateCreated = DateTime.UtcNow, status = ChangeStatus.PLANNED, createdByUser = area.Manager };
            releases.SaveRelease(release);
            Assert.Equal(release.Id.ToString(), releases.GetReleaseById(release.Id).boReleaseId);

            IChangeManager changes = area.Get<IChangeManager>("changeManager");
            Change change = new Change { title = UserArea.Unique("Change "), mandator = area.Mandator, status = ChangeStatus.PROPOSED, Release = release };
            changes.SaveChange(change);
            Assert.Contains(releases.GetReleasesByStatus(ChangeStatus.PLANNED).Rows.Cast<DataRow>(), _row => Convert.ToInt64(_row["tbRelease_ID"]) == release.Id);
            Assert.Equal(new[] { change.Id }, changes.GetChangesByRelease(release.Id).Cast<Change>().Select(_change => _change.Id));
            Assert.Equal(1, releases.Search(new ReleaseSearchParameters { Title = release.title }).Rows.Count);

            releases.Delete(release);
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

            schedules.AddRelationShip(master, child.boForwardScheduleOfChangesId);

            Assert.True(schedules.AreForwardScheduleOfChangesRelated(master, child));
            Assert.False(schedules.AreForwardScheduleOfChangesRelated(child, master));
            Assert.Equal(1, schedules.GetCountOfChildFSCs(master.Id));
            Assert.Equal(0, schedules.GetCountOfMasterFSCs(master.Id));
            Assert.Equal(1, schedules.GetCountOfMasterFSCs(child.Id));
            DataTable related = schedules.SearchForwardScheduleOfChangesRelations(child.Id, "title", "ASC");
            Assert.Equal("Master", related.Rows.Cast<DataRow>().Single()["relationType"]);
            DataTable history = area.Get<IForwardScheduleOfChangesHistoryEntryManager>("forwardScheduleOfChangesHistoryEntryManager").GetForwardScheduleOfChangesHistoryEntriesForFSC(child.Id);
            DataRow entry = history.Rows.Cast<DataRow>().Single();
            Assert.Equal("ForwardScheduleOfChangesHistory.ChildOf", entry["field"]);
            Assert.Equal(master.boForwardScheduleOfChangesId, entry["changeText"]);
            Assert.Equal(area.Manager.loginName, entry["loginName"]);
            Assert.Throws<EmptyResultDataAccessException>(() => schedules.AddRelationShip(master, UserArea.Unique("none")));
        }
    }
}
