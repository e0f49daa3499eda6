/*
 * Checks custom attributes through their managers. Templates each describe one value for an owner
 * class, and groups assign templates with a display order and a mandatory flag. Headers tie a
 * group to stored values, and history is kept when values are set for an owner. Each test makes a
 * new CiTenant first, and AGroupKeepsItsOwnerClass... expects such a tenant to have no default
 * group of its own yet. Values come from CreateCustomAttributesByCustomAttributeHeader or
 * LoadAndAdaptCustomAttributes, are edited, and are written by saving the header with Store and
 * then calling SetCustomAttributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using CalsaVel.Support;
using Xunit;

namespace CalsaVel.Tests
{
    [Collection("context")]
    public class CustomAttributeTests
    {
        private readonly ContextFixture fixture;
        private readonly ICustomAttributeManager attributes;
        private readonly ICustomAttributeTemplateManager templates;
        private readonly ICustomAttributeGroupManager groups;
        private readonly ICustomAttributeGroupAndCustomAttributeTemplateRelationManager relations;

        public CustomAttributeTests(ContextFixture _fixture)
        {
            fixture = _fixture;
            attributes = _fixture.Get<ICustomAttributeManager>("customAttributeManager");
            templates = _fixture.Get<ICustomAttributeTemplateManager>("customAttributeTemplateManager");
            groups = _fixture.Get<ICustomAttributeGroupManager>("customAttributeGroupManager");
            relations = _fixture.Get<ICustomAttributeGroupAndCustomAttributeTemplateRelationManager>("customAttributeGroupAndCustomAttributeTemplateRelationManager");
        }

        private CustomAttributeGroup NewGroup(string _ownerClass)
        {
            // isDefault makes this the group LoadAndAdaptCustomAttributes picks for the owner
            // class when neither a header nor a category group applies.
            CustomAttributeGroup group = new CustomAttributeGroup { boCustomAttributeGroupId = UserArea.Unique("group"), ownerClass = _ownerClass, isDefault = true };
            groups.SaveCustomAttributeGroup(group);
            return group;
        }

        private CustomAttributeTemplate NewTemplate(string _ownerClass, string _uiElement, string _defaultValue, CustomAttributeGroup _group, int _displayOrder)
        {
            // Each template gets a unique business id; a null group leaves it unassigned, as done
            // for the templates of foreign owner classes.
            CustomAttributeTemplate template = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("t"), ownerClass = _ownerClass, uiElement = _uiElement, defaultValue = _defaultValue };
            templates.SaveCustomAttributeTemplate(template);
            if (_group != null) relations.AddCustomAttributeGroupAndCustomAttributeTemplateAssignment(_group, template, false, _displayOrder);
            return template;
        }

        /// <summary>
        /// Stores the header as the owners' managers do before they set the values under it.
        /// </summary>
        private void Store(CustomAttributeHeader _header)
        {
            // The header must be stored before SetCustomAttributes, which otherwise throws
            // ArgumentException, as SettingValuesNeedsAStoredHeader... shows.
            fixture.Get<ICustomAttributeHeaderDAO>("customAttributeHeaderDAO").SaveCustomAttributeHeader(_header);
        }

        private long NewCaseId()
        {
            // The case is saved directly with only a title, just to get an id that values and
            // history can refer to.
            Case incident = new Case { problemTitle = UserArea.Unique("Case ") };
            fixture.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(incident);
            return incident.Id;
        }

        private static CustomAttribute Of(IEnumerable _attributes, CustomAttributeTemplate _template)
        {
            // Single throws unless exactly one attribute has the template, so a missing or
            // duplicated value fails the test.
            return _attributes.Cast<CustomAttribute>().Single(_attribute => _attribute.CustomAttributeTemplate.Id == _template.Id);
        }

        [Fact]
        public void ATemplateInAGroupGivesACaseValuesUnderAHeaderAndTheirHistory()
        {
            new CiTenant(fixture);
            CustomAttributeGroup group = NewGroup(OwnerClass.SupportCase);
            Locale locale = new Locale { boLocaleId = UserArea.Unique("l") };
            fixture.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(locale);
            CustomAttributeTemplate urgency = new CustomAttributeTemplate { boCustomAttributeTemplateId = UserArea.Unique("urgency"), ownerClass = OwnerClass.SupportCase, uiElement = "TextBox", defaultValue = "normal" };
            // The description is fetched for the template before it is saved. It is then saved
            // with the template, together with the relation that puts the template into the group
            // as mandatory at position 1.
            Description description = templates.GetCustomAttributeTemplateDescription(urgency, locale);
            description.description = "Urgency";
            templates.SaveCustomAttributeTemplate(urgency, description, new List<CustomAttributeTemplateRelationParameter>
            {
                new CustomAttributeTemplateRelationParameter { CustomAttributeGroup = group, CustomAttributeTemplate = urgency, IsMandatory = true, DisplayOrder = 1 }
            });
            long caseId = NewCaseId();

            // With neither a header nor a category, the tenant's default group is used, giving a
            // new header and one value filled from the template's default.
            KeyValuePair<CustomAttributeHeader, List<CustomAttribute>> adapted = attributes.LoadAndAdaptCustomAttributes(null, null, OwnerClass.SupportCase);
            CustomAttribute value = adapted.Value.Single();
            Assert.Equal(group.Id, adapted.Key.CustomAttributeGroup.Id);
            Assert.Equal("normal", value.Value);
            Assert.True(value.isMandatory);
            value.Value = "high";
            // The header is stored before the values are set, as SetCustomAttributes requires.
            Store(adapted.Key);
            attributes.SetCustomAttributes(adapted.Key, adapted.Value, caseId, OwnerClass.SupportCase);

            Assert.Equal("high", attributes.GetCustomAttributesByCustomAttributeHeader(adapted.Key).Single().Value);
            Assert.Equal("Urgency", templates.GetCustomAttributeTemplateDescription(urgency, locale).description);
            DataTable history = fixture.Get<ICustomAttributeHistoryManager>("customAttributeHistoryManager").GetCustomAttributeHistoryEntriesForRelatedObject(caseId, OwnerClass.SupportCase);
            Assert.Equal("high", history.Rows.Cast<DataRow>().Single()["changeTextValue"]);
            // changeText holds the template's database id as text, and changeTextValue holds the
            // new value.
            Assert.Equal(urgency.Id.ToString(), history.Rows[0]["changeText"]);
            // The tag names the template's business id after 'attribute'; both occurrences in
            // 'tag/tag' render as 'high'.
            string tag = "[ATTRIBUTE:attribute" + urgency.boCustomAttributeTemplateId + "]";
            Assert.Equal("high/high", fixture.Get<TemplateManager>("templateManager").ParseTemplate(tag + "/" + tag, new Case { customAttributeHeader = adapted.Key }));
        }

        [Fact]
        public void SettingValuesNeedsAStoredHeaderAndTheOwnerClassAndDropsTheValuesLeftOut()
        {
            new CiTenant(fixture);
            CustomAttributeGroup group = NewGroup(OwnerClass.SupportCase);
            // Two case templates at positions 1 and 2 in the group, plus a Problem template that
            // belongs to no group.
            CustomAttributeTemplate first = NewTemplate(OwnerClass.SupportCase, "TextBox", "", group, 1), second = NewTemplate(OwnerClass.SupportCase, "TextBox", "", group, 2);
            CustomAttributeTemplate foreign = NewTemplate(OwnerClass.Problem, "TextBox", "", null, 0);
            long caseId = NewCaseId();
            CustomAttributeHeader header = new CustomAttributeHeader { CustomAttributeGroup = group };
            List<CustomAttribute> values = attributes.CreateCustomAttributesByCustomAttributeHeader(header);
            Of(values, first).Value = "a";
            Of(values, second).Value = "b";

            // Setting values under a header that is not yet stored throws ArgumentException.
            Assert.Throws<ArgumentException>(() => attributes.SetCustomAttributes(header, values, caseId, OwnerClass.SupportCase));
            Store(header);
            attributes.SetCustomAttributes(header, values, caseId, OwnerClass.SupportCase);
            IList mixed = new ArrayList { Of(values, first), new CustomAttribute { CustomAttributeTemplate = foreign, Value = "x" } };
            // A value whose template is not in the group fails the whole call, and both stored
            // values remain.
            Assert.Throws<UnknownCustomAttributeException>(() => attributes.SetCustomAttributes(header, mixed, caseId, OwnerClass.SupportCase));
            Assert.Equal(2, attributes.GetCustomAttributesByCustomAttributeHeader(header).Count);

            // Values left out of the list are dropped from the header.
            attributes.SetCustomAttributes(header, new ArrayList { Of(values, first) }, caseId, OwnerClass.SupportCase);

            Assert.Equal("a", attributes.GetCustomAttributesByCustomAttributeHeader(header).Single().Value);
            // Two history rows for the case are expected in all, exactly one of them for first.
            Assert.Equal(2, fixture.Get<ICustomAttributeHistoryManager>("customAttributeHistoryManager").GetCustomAttributeHistoryEntriesForRelatedObject(caseId, OwnerClass.SupportCase).Rows.Count);
            Assert.Single(fixture.Get<ICustomAttributeHistoryManager>("customAttributeHistoryManager").GetCustomAttributeHistoryEntriesForRelatedObjectTemplateId(caseId, OwnerClass.SupportCase, first.Id));
        }

        [Fact]
        public void StoredValuesOutliveTheGroupDefaultsExceptAnEmptyOrUncheckedOne()
        {
            new CiTenant(fixture);
            CustomAttributeGroup group = NewGroup(OwnerClass.SupportCase);
            CustomAttributeTemplate text = NewTemplate(OwnerClass.SupportCase, "TextBox", "default", group, 1);
            CustomAttributeTemplate check = NewTemplate(OwnerClass.SupportCase, CustomAttributeUIElements.CheckBox, "True", group, 2);
            CustomAttributeTemplate dropped = NewTemplate(OwnerClass.SupportCase, "TextBox", "", group, 3);
            CustomAttributeHeader header = new CustomAttributeHeader { CustomAttributeGroup = group };
            List<CustomAttribute> values = attributes.CreateCustomAttributesByCustomAttributeHeader(header);
            Of(values, text).Value = "kept";
            Of(values, check).Value = "False";
            Of(values, dropped).Value = "still here";
            Store(header);
            // Owner id 0 stores the values without binding them to any case.
            attributes.SetCustomAttributes(header, values, 0, OwnerClass.SupportCase);
            // Removing the assignment takes dropped out of the group but leaves its stored value.
            relations.DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(group, dropped);

            List<CustomAttribute> adapted = attributes.LoadAndAdaptCustomAttributes(header, null, OwnerClass.SupportCase).Value;

            Assert.Equal("kept", Of(adapted, text).Value);
            Assert.Equal(Of(values, text).Id, Of(adapted, text).Id);
            // The unchecked box's 'False' is replaced by its default 'True', while the text value
            // keeps 'kept' and its id.
            Assert.Equal("True", Of(adapted, check).Value);
            // A value whose template has left the group is still returned.
            Assert.Equal("still here", Of(adapted, dropped).Value);
        }

        [Fact]
        public void TheGroupOfACaseCategoryComesBeforeTheDefaultGroupOfTheTenant()
        {
            CiTenant tenant = new CiTenant(fixture);
            ISupportCategoryManager categories = fixture.Get<ISupportCategoryManager>("supportCategoryManager");
            CustomAttributeGroup tenantDefault = NewGroup(OwnerClass.SupportCase);
            // Not a default group, so it reaches cases only through a category.
            CustomAttributeGroup ofCategory = new CustomAttributeGroup { boCustomAttributeGroupId = UserArea.Unique("group"), ownerClass = OwnerClass.SupportCase };
            groups.SaveCustomAttributeGroup(ofCategory);
            SupportCategory hardware = new SupportCategory { boSupportCategoryId = UserArea.Unique("Hardware "), mandator = tenant.Mandator };
            SupportCategory software = new SupportCategory { boSupportCategoryId = UserArea.Unique("Software "), mandator = tenant.Mandator };
            // Only hardware gets the group, passed as the third argument.
            categories.SaveCategory(hardware, null, new ArrayList { ofCategory });
            categories.SaveCategory(software, null, null);

            // A category with a group decides; a category without one falls back to the tenant's
            // default group.
            Assert.Equal(ofCategory.Id, attributes.LoadAndAdaptCustomAttributes(null, hardware, OwnerClass.SupportCase).Key.CustomAttributeGroup.Id);
            Assert.Equal(tenantDefault.Id, attributes.LoadAndAdaptCustomAttributes(null, software, OwnerClass.SupportCase).Key.CustomAttributeGroup.Id);
        }

        [Fact]
        public void ATemplatesBusinessIdIsUniquePerOwnerClassAndTenant()
        {
            CiTenant tenant = new CiTenant(fixture);
            CustomAttributeTemplate template = NewTemplate(OwnerClass.ConfigurationItem, "TextBox", "", null, 0);
            string boId = template.boCustomAttributeTemplateId;

            // Saving the same template again updates it without error.
            templates.SaveCustomAttributeTemplate(template);
            // A second ConfigurationItem template with the same business id in the same tenant
            // throws ArgumentException.
            Assert.Throws<ArgumentException>(() => templates.SaveCustomAttributeTemplate(new CustomAttributeTemplate { boCustomAttributeTemplateId = boId, ownerClass = OwnerClass.ConfigurationItem }));
            // Other owner classes may reuse the business id.
            templates.SaveCustomAttributeTemplate(new CustomAttributeTemplate { boCustomAttributeTemplateId = boId, ownerClass = OwnerClass.Problem });
            CustomAttributeTemplate ofCustomer = new CustomAttributeTemplate { boCustomAttributeTemplateId = boId, ownerClass = OwnerClass.Customer };
            templates.SaveCustomAttributeTemplate(ofCustomer);
            // Under a new CiTenant the ConfigurationItem id can be used again.
            new CiTenant(fixture);
            templates.SaveCustomAttributeTemplate(new CustomAttributeTemplate { boCustomAttributeTemplateId = boId, ownerClass = OwnerClass.ConfigurationItem });

            // The filter with the earlier tenant's mandator finds that tenant's template.
            Assert.Equal(tenant.Mandator.Id, templates.GetCustomAttributeTemplateByFilter(OwnerClass.ConfigurationItem, boId, tenant.Mandator).mandator.Id);
            // The Customer-class template is stored without a mandator.
            Assert.Null(templates.GetCustomAttributeTemplateById(ofCustomer.Id).mandator);
        }

        [Fact]
        public void AGroupKeepsItsOwnerClassAndWithoutADefaultGroupThereAreNoValues()
        {
            CiTenant tenant = new CiTenant(fixture);
            // The new tenant has no default ServiceCall group: the group manager throws, while
            // LoadAndAdaptCustomAttributes returns a null header and no values.
            Assert.Throws<Spring.Dao.EmptyResultDataAccessException>(() => groups.GetDefaultCustomAttributeGroupByOwnerClass(OwnerClass.ServiceCall, tenant.Mandator));
            KeyValuePair<CustomAttributeHeader, List<CustomAttribute>> none = attributes.LoadAndAdaptCustomAttributes(null, null, OwnerClass.ServiceCall);
            Assert.Null(none.Key);
            Assert.Empty(none.Value);

            CustomAttributeGroup group = NewGroup(OwnerClass.ServiceCall);
            // A default group without templates does not count.
            Assert.False(groups.HasDefaultGroupCustomAttributeTemplates(OwnerClass.ServiceCall));
            NewTemplate(OwnerClass.ServiceCall, "TextBox", "", group, 1);
            Assert.True(groups.HasDefaultGroupCustomAttributeTemplates(OwnerClass.ServiceCall));
            group.ownerClass = OwnerClass.Problem;
            // Changing a saved group's owner class is refused with Exception itself (Assert.Throws
            // matches the exact type), and the stored class stays ServiceCall.
            Assert.Throws<Exception>(() => groups.SaveCustomAttributeGroup(group));
            Assert.Equal(OwnerClass.ServiceCall, groups.getCustomAttributeGroupById(group.Id).ownerClass);
        }

        [Fact]
        public void AGroupKeepsTheDisplayOrderAndMandatoryFlagOfEachTemplateUntilTheTemplateIsDeleted()
        {
            new CiTenant(fixture);
            CustomAttributeGroup group = NewGroup(OwnerClass.ConfigurationItem);
            CustomAttributeTemplate first = NewTemplate(OwnerClass.ConfigurationItem, "TextBox", "", group, 1), second = NewTemplate(OwnerClass.ConfigurationItem, "TextBox", "", group, 2);
            // Display orders 1 and 2 count as correct.
            Assert.True(relations.IsDisplayOrderOfCustomAttributeGroupCorrect(group));

            relations.SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(3, group, second);
            relations.SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(true, group, second);

            // After second moves to 3, the orders 1 and 3 no longer count as correct.
            Assert.False(relations.IsDisplayOrderOfCustomAttributeGroupCorrect(group));
            Assert.Equal(3, relations.GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(group, second));
            Assert.True(relations.GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(group, second));
            Assert.Equal(new[] { group.Id }, groups.GetCustomAttributeGroupsByCustomAttributeTemplate(second).Cast<CustomAttributeGroup>().Select(_group => _group.Id));

            // Deleting the template removes its assignment too, so the group keeps only first, and
            // loading second by id throws.
            templates.DeleteCustomAttributeTemplate(second);
            Assert.Equal(new[] { first.Id }, templates.GetCustomAttributeTemplatesByCustomAttributeGroup(group).Cast<CustomAttributeTemplate>().Select(_template => _template.Id));
            Assert.Throws<Spring.Dao.EmptyResultDataAccessException>(() => templates.GetCustomAttributeTemplateById(second.Id));
        }
    }
}
