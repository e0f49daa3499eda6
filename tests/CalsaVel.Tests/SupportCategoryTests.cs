/*
 * Exercises the support category services on a live context: the constructor makes a new mandator
 * and role, acts as that role, and saves three support levels with consecutive numbers plus a team
 * on the lowest and one on the highest, so each test starts from data of its own. The helpers save
 * categories with optional team and custom attribute group lists, and Ids reduces any returned
 * list of persistent objects to their ids. Each test builds a small category tree and checks what
 * the managers return: hierarchy levels, children, team and group assignments, access by team,
 * copying, deletion and level ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
    /// J13: support categories and levels, with their teams and custom attribute groups; in a new
    /// mandator, with three support levels of their own (numbers no other test uses) and a team on
    /// the lowest and on the highest of them.
    /// </summary>
    [Collection("context")]
    public class SupportCategoryTests
    {
        /// <summary>
        /// Kept so that a test can build further areas, such as an IncidentArea, on the same
        /// context.
        /// </summary>
        private readonly ContextFixture fixture;
        private readonly UserArea area;
        private readonly ISupportCategoryManager categories;
        private readonly ISupportCategorySupportTeamManager categoryTeams;
        private readonly ISupportLevelManager levels;
        private readonly Mandator mandator;
        private readonly Role role;
        private readonly SupportLevel low, middle, high;
        private readonly SupportTeam lowTeam, highTeam;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own mandator, levels and
        /// teams.
        /// </summary>
        public SupportCategoryTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            area = new UserArea(_fixture);
            categories = area.Get<ISupportCategoryManager>("supportCategoryManager");
            categoryTeams = area.Get<ISupportCategorySupportTeamManager>("supportCategorySupportTeamManager");
            levels = area.Get<ISupportLevelManager>("supportLevelManager");
            mandator = area.NewMandator();
            role = area.NewRole(mandator, false);
            // The role is made current before anything is saved, so the levels, teams and
            // categories below are made under it.
            area.ActAs(role);
            // Next(1000, 1000000) gives 1000 to 999999, and times ten a multiple of ten; adding
            // one to three gives three consecutive levels, e.g. 4321 gives 43210 and the levels
            // 43211, 43212 and 43213.
            int first = new Random().Next(1000, 1000000) * 10;
            low = NewLevel(first + 1);
            middle = NewLevel(first + 2);
            high = NewLevel(first + 3);
            lowTeam = NewTeam(low);
            highTeam = NewTeam(high);
        }

        /// <summary>
        /// Saved straight through the persistence template; the business id and name are derived
        /// from the number, e.g. "Level43212", which the description check in the Levels test
        /// relies on.
        /// </summary>
        private SupportLevel NewLevel(int _level)
        {
            SupportLevel level = new SupportLevel { boSupportLevelId = "Level" + _level, name = "Level " + _level, level = _level };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(level);
            return level;
        }

        private SupportTeam NewTeam(SupportLevel _level)
        {
            SupportTeam team = new SupportTeam { name = UserArea.Unique("Team "), mandator = mandator, supportLevel = _level };
            area.Get<ISupportTeamManager>("supportTeamManager").SaveSupportTeam(team);
            return team;
        }

        /// <summary>
        /// The team and group lists may be null and are passed on as they are; createCases is set
        /// so the category can take cases.
        /// </summary>
        private SupportCategory NewCategory(SupportCategory _parent, IList _teams = null, IList _groups = null)
        {
            SupportCategory category = new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = mandator, parentCategory = _parent, createCases = true };
            categories.SaveCategory(category, _teams, _groups);
            return category;
        }

        private CustomAttributeGroup NewAttributeGroup()
        {
            CustomAttributeGroup group = new CustomAttributeGroup { boCustomAttributeGroupId = UserArea.Unique("CAG"), ownerClass = "Case", mandator = mandator };
            area.Get<ICustomAttributeGroupManager>("customAttributeGroupManager").SaveCustomAttributeGroup(group);
            return group;
        }

        /// <summary>
        /// Each element must be a Persistent, or Cast throws InvalidCastException; an empty list
        /// gives an empty array.
        /// </summary>
        private static long[] Ids(IEnumerable _objects)
        {
            return _objects.Cast<Persistent>().Select(_object => _object.Id).ToArray();
        }

        [Fact]
        public void J13_ACategoryTreeWithTeamsAndAttributeGroupsIsSaved_ItsCasesMoveToAnotherCategory_ItsLevelsGiveTheRange()
        {
            CustomAttributeGroup group = NewAttributeGroup();
            // The team list mixes a team id with a team object, and the assertions below expect
            // both teams to end up assigned.
            SupportCategory root = NewCategory(null, new ArrayList { lowTeam.Id, highTeam }, new ArrayList { group });
            SupportCategory child = NewCategory(root);
            SupportCategory grandchild = NewCategory(child);
            // Reloaded from the store, the levels count from 1 at the root: root 1, child 2,
            // grandchild 3.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { root, child, grandchild }.Select(_category => categories.GetSupportCategoryById(_category.Id).hierarchyLevel));
            Assert.Equal(new[] { child.Id }, Ids(categories.GetCategoryChilds(root)));
            // Both sides are sorted because the order of the assigned teams is not relied on.
            Assert.Equal(new[] { lowTeam.Id, highTeam.Id }.OrderBy(_id => _id), Ids(categoryTeams.GetAssignedSupportTeamsByCategory(root)).OrderBy(_id => _id));
            Assert.Equal(new[] { group.Id }, Ids(area.Get<ISupportCategoryAndCustomAttributeGroupManager>("supportCategoryAndCustomAttributeGroupManager").GetRelatedCustomAttributeGroups(root)));

            User agent = area.NewUser(new[] { role }, new[] { lowTeam });
            // In AllCategories mode the whole subtree is listed as comma-joined ids, e.g. "5,6,7",
            // even though the agent's team is only on the root.
            Assert.Equal(string.Join(",", root.Id, child.Id, grandchild.Id), categories.GetChildSupportCategoryIDsByUser(agent, root.Id.ToString(), SupportCategoryDAOFilterMode.AllCategories));
            Assert.True(categories.IsUserAllowedToAccessSupportCategory(root, agent));
            // Access follows team assignment: lowTeam is on the root only and child has no teams,
            // so the agent is refused there.
            Assert.False(categories.IsUserAllowedToAccessSupportCategory(child, agent));

            // The range spans the levels of the assigned teams, low and high; middle has no team
            // here and only lies between them.
            SupportLevelRange range = levels.GetSupportLevelRangeBySupportCategory(root);
            Assert.Equal(new[] { low.level, high.level }, new[] { range.MinimumLevel, range.MaximumLevel });
            Assert.Equal(middle.Id, levels.GetSupportLevelByLevel(middle.level).Id);
            // The unsaved case only carries the category, whose lowest team level decides the
            // result.
            Assert.Equal(low.Id, levels.GetLowestSupportLevelForCase(new Case { supportCategory = root }).Id);

            // A separate area with its own category and case, used as the source of the move into
            // grandchild.
            IncidentArea incidents = new IncidentArea(fixture);
            Case incident = incidents.NewCase("Moved case");
            Assert.False(categories.IsCategoryEmpty(incidents.Category));
            // Moves the case into grandchild and deletes the old category; the next two checks
            // confirm both steps.
            categories.DeleteCategoryAndMoveData(incidents.Category, grandchild);
            Assert.Equal(grandchild.Id, incidents.Reload(incident).supportCategory.Id);
            Assert.Throws<EmptyResultDataAccessException>(() => categories.GetSupportCategoryById(incidents.Category.Id));
            // The window runs from yesterday to tomorrow over the three ids of the new tree, and
            // the test expects exactly the one moved case.
            Assert.Equal(1, categories.GetCaseCount(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), true, root.Id, new ArrayList { root.Id, child.Id, grandchild.Id }, null, true, null, mandator));
        }

        [Fact]
        public void Hierarchy_ACategoryCannotMoveUnderItsOwnSubtree_AMovedCategoryRenumbersItsSubtree_SettingsAndTeamsPassToSubcategories()
        {
            SupportCategory root = NewCategory(null);
            SupportCategory child = NewCategory(root);
            SupportCategory grandchild = NewCategory(child);

            // Setting the root's parent to its own grandchild would close a loop, so the save must
            // be refused; the parent is then restored.
            root.parentCategory = grandchild;
            Assert.Throws<ParentCategoryInvalidException>(() => categories.SaveCategory(root, null, null));
            root.parentCategory = null;

            child.parentCategory = null;
            // Moving child to the top renumbers it to level 1 and its grandchild to 2, and leaves
            // root with no children.
            categories.SaveCategory(child, null, null);
            Assert.Equal(1, categories.GetSupportCategoryById(child.Id).hierarchyLevel);
            Assert.Equal(2, categories.GetSupportCategoryById(grandchild.Id).hierarchyLevel);
            Assert.Equal(0, categories.GetCategoryChildCount(root));

            child.emailSenderAddress = UserArea.Unique("desk") + "@example.org";
            child.enableEscalation = true;
            // Sender address, escalation flag and team list are pushed down to every subcategory;
            // the reloaded grandchild must carry all three and only highTeam.
            categories.SaveCategoryAndAllSubcategories(child, new ArrayList { highTeam }, null);
            SupportCategory reloaded = categories.GetSupportCategoryById(grandchild.Id);
            Assert.Equal(child.emailSenderAddress, reloaded.emailSenderAddress);
            Assert.True(reloaded.enableEscalation);
            Assert.Equal(new[] { highTeam.Id }, Ids(categoryTeams.GetAssignedSupportTeamsByCategory(reloaded)));
            Assert.Contains(child.emailSenderAddress, categories.LoadAllCategoryEMailAddresses());
        }

        [Fact]
        public void Copy_ACopiedTreeTakesTheTeamsAndGroups_OnlyTheTopTakesTheSuffix_TheServiceCallFlagStaysWithTheOriginal()
        {
            CustomAttributeGroup group = NewAttributeGroup();
            // Built directly because NewCategory does not set the service call flag.
            SupportCategory root = new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = mandator, categoryForServiceCallIncidentsFromMobileClient = true };
            categories.SaveCategory(root, new ArrayList { lowTeam }, new ArrayList { group });
            SupportCategory child = NewCategory(root, new ArrayList { highTeam });

            // The suffix goes onto the top copy only: "Cat123" becomes "Cat123 Copy", while the
            // copied child keeps its business id unchanged.
            SupportCategory copy = categories.CopyCategoryAndAllSubcategories(root, null, "Copy");
            Assert.Equal(root.boSupportCategoryId + " Copy", categories.GetSupportCategoryById(copy.Id).boSupportCategoryId);
            Assert.False(categories.GetSupportCategoryById(copy.Id).categoryForServiceCallIncidentsFromMobileClient);
            Assert.Equal(new[] { lowTeam.Id }, Ids(categoryTeams.GetAssignedSupportTeamsByCategory(copy)));
            Assert.Equal(new[] { group.Id }, Ids(area.Get<ISupportCategoryAndCustomAttributeGroupManager>("supportCategoryAndCustomAttributeGroupManager").GetRelatedCustomAttributeGroups(copy)));
            // Single throws unless the copy has exactly one child, so this also checks the subtree
            // size.
            SupportCategory copiedChild = (SupportCategory)categories.GetCategoryChilds(copy).Cast<SupportCategory>().Single();
            Assert.NotEqual(child.Id, copiedChild.Id);
            Assert.Equal(child.boSupportCategoryId, copiedChild.boSupportCategoryId);
            Assert.Equal(2, copiedChild.hierarchyLevel);
            Assert.Equal(new[] { highTeam.Id }, Ids(categoryTeams.GetAssignedSupportTeamsByCategory(copiedChild)));
            // The flag stays on the original only, so the service call lookup still finds root and
            // not two categories.
            Assert.Equal(root.Id, categories.GetSupportCategoryForServiceCallCreation(mandator).Id);
        }

        [Fact]
        public void Access_ChildrenAreListedByTeamUnlessInCaseAdminMode_TheParentOnlyWhenAsked_RootsPerMandator()
        {
            SupportCategory root = NewCategory(null, new ArrayList { lowTeam });
            SupportCategory mine = NewCategory(root, new ArrayList { lowTeam });
            SupportCategory other = NewCategory(root, new ArrayList { highTeam });
            User agent = area.NewUser(new[] { role }, new[] { lowTeam });

            // Without the admin flag the list holds the parent itself first and then only the
            // children sharing the agent's team; "other" on highTeam is left out, and this order
            // is asserted.
            Assert.Equal(new[] { root.Id, mine.Id }, Ids(categories.GetChildCategoriesByUser(agent, root, false)));
            // The extra false argument drops the parent from the list.
            Assert.Equal(new[] { mine.Id }, Ids(categories.GetChildCategoriesByUser(agent, root, false, false)));
            // With the third argument true both children are listed whatever their teams, sorted
            // as their order is not fixed.
            Assert.Equal(new[] { mine.Id, other.Id }.OrderBy(_id => _id), Ids(categories.GetChildCategoriesByUser(agent, root, true, false)).OrderBy(_id => _id));
            // With no parent the mandator's root categories are listed, here only root.
            Assert.Equal(new[] { root.Id }, Ids(categories.GetChildCategoriesByUser(agent, null, true)));
            Assert.Equal(new[] { root.Id, mine.Id }, categories.GetSupportCategoryIDsByUser(agent).Cast<long>().OrderBy(_id => _id));
            // UserCategories mode limits the comma list to categories reachable through the
            // agent's teams, unlike the AllCategories mode of J13.
            Assert.Equal(string.Join(",", root.Id, mine.Id), categories.GetChildSupportCategoryIDsByUser(agent, root.Id.ToString(), SupportCategoryDAOFilterMode.UserCategories));
        }

        [Fact]
        public void Teams_ATeamIsUnassignedAndReassigned_OtherTeamsOfTheMandatorAreAvailable_ATeamLeavesAllItsCategories()
        {
            SupportCategory category = NewCategory(null, new ArrayList { lowTeam, highTeam });
            // False removes the assignment; the mandator has only the two teams made in the
            // constructor, so highTeam is then the only available one.
            categoryTeams.UpdateSupportTeamAndSupportCategoryAssignment(category, highTeam, false);
            IList assigned = categoryTeams.GetAssignedSupportTeamsByCategory(category);
            Assert.Equal(new[] { lowTeam.Id }, Ids(assigned));
            Assert.Equal(new[] { highTeam.Id }, Ids(categoryTeams.GetAvailableSupportTeams(category, assigned)));
            // True assigns it again, which leaves no team of the mandator available.
            categoryTeams.UpdateSupportTeamAndSupportCategoryAssignment(category, highTeam, true);
            Assert.Equal(2, categoryTeams.GetAssignedSupportTeamsByCategory(category).Count);
            Assert.Empty(categoryTeams.GetAvailableSupportTeams(category, categoryTeams.GetAssignedSupportTeamsByCategory(category)));

            // Removes lowTeam from every category it is on, leaving highTeam alone here.
            categoryTeams.DeleteAssignedSupportCategoriesOfSupportTeam(lowTeam);
            Assert.Equal(new[] { highTeam.Id }, Ids(categoryTeams.GetAssignedSupportTeamsByCategory(category)));
        }

        [Fact]
        public void Deletion_ACategoryGoesWithItsSubtreeAndAssignments_OnlyAnEmptyCategoryCountsAsEmpty()
        {
            SupportCategory root = NewCategory(null, new ArrayList { lowTeam }, new ArrayList { NewAttributeGroup() });
            SupportCategory child = NewCategory(root, new ArrayList { highTeam });
            // The root has a subcategory and an attribute group, while the child has only a team
            // and no cases, and the test expects only the child to count as empty.
            Assert.False(categories.IsCategoryEmpty(root));
            Assert.True(categories.IsCategoryEmpty(child));

            // Deleting the root also takes its child, and the lookups on the in-memory root then
            // return empty team and group lists.
            categories.DeleteCategory(root);
            Assert.Throws<EmptyResultDataAccessException>(() => categories.GetSupportCategoryById(root.Id));
            Assert.Throws<EmptyResultDataAccessException>(() => categories.GetSupportCategoryById(child.Id));
            Assert.Empty(categoryTeams.GetAssignedSupportTeamsByCategory(root));
            Assert.Empty(area.Get<ISupportCategoryAndCustomAttributeGroupManager>("supportCategoryAndCustomAttributeGroupManager").GetRelatedCustomAttributeGroups(root));
        }

        [Fact]
        public void ServiceCallCategory_NoneGivesNull_TwoAreRefused()
        {
            // The mandator is new, so no category is flagged yet and the lookup gives null.
            Assert.Null(categories.GetSupportCategoryForServiceCallCreation(mandator));
            for (int i = 0; i < 2; i++)
            {
                categories.SaveCategory(new SupportCategory { boSupportCategoryId = UserArea.Unique("Cat"), mandator = mandator, categoryForServiceCallIncidentsFromMobileClient = true }, null, null);
            }
            // Two flagged categories make the lookup, here by mandator id, throw rather than pick
            // one.
            Assert.Throws<IncorrectResultSizeDataAccessException>(() => categories.GetSupportCategoryForServiceCallCreation(mandator.Id));
        }

        [Fact]
        public void Levels_ACategoryWithoutTeamsHasNoRange_LevelsAreListedInOrder_EachLevelHasItsDefaultDescription()
        {
            // A category without teams gives the range 0 to 0 rather than an exception.
            SupportLevelRange none = levels.GetSupportLevelRangeBySupportCategory(NewCategory(null));
            Assert.Equal(new[] { 0, 0 }, new[] { none.MinimumLevel, none.MaximumLevel });

            // Other tests' levels share the store, so only the absence of middle and the ascending
            // order are checked, not the full contents.
            List<SupportLevel> others = levels.GetAllSupportLevelsExceptProvidedAndOrderByLevel(middle).Cast<SupportLevel>().ToList();
            Assert.DoesNotContain(middle.Id, Ids(others));
            Assert.Equal(others.Select(_level => _level.level).OrderBy(_level => _level), others.Select(_level => _level.level));
            // Filtering to the three levels of this test makes the check independent of other
            // levels, while keeping their relative order.
            Assert.Equal(new[] { low.Id, middle.Id, high.Id }, Ids(levels.GetAllSupportLevel()).Where(_id => _id == low.Id || _id == middle.Id || _id == high.Id));
            // Other levels may lie below, so the lowest one is only bounded by low.
            Assert.True(levels.GetLowestSupportLevel().level <= low.level);
            // Descriptions are keyed "DEFAULT-" plus the level id, and the value is the business
            // id, e.g. "Level43212".
            Assert.Equal(middle.boSupportLevelId, levels.GetAllDescriptions()["DEFAULT-" + middle.Id]);
            // Unlike the range, the lowest level for a case with a teamless category is not found
            // and throws.
            Assert.Throws<EmptyResultDataAccessException>(() => levels.GetLowestSupportLevelForCase(new Case { supportCategory = NewCategory(null) }));
        }
    }
}
