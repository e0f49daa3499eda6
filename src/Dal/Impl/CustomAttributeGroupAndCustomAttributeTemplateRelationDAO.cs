/*
 * Maintains the link table that places custom attribute templates in custom attribute groups, with
 * one row per group and template pair holding an isMandatory flag and a displayOrder. Writes are
 * single INSERT, UPDATE or DELETE statements. The per-pair reads share the PAIR condition and the
 * Pair helper, which turns a missing row into an exception instead of an empty result. The list
 * queries join groups or templates to add business ids, and they restrict groups to a mandator or
 * to none.
 */
using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The relation table tbCustomAttributeGroupAndCustomAttributeTemplateRelation: a template in a
    /// group, with its mandatory flag and display order there.
    /// </summary>
    public class CustomAttributeGroupAndCustomAttributeTemplateRelationDAO : AbstractDAO, ICustomAttributeGroupAndCustomAttributeTemplateRelationDAO
    {
        private const string PAIR = " WHERE tbCustomAttributeGroup_ID = @p0 AND tbCustomAttributeTemplate_ID = @p1";

        public void InsertCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate, bool _isMandatory, int _displayOrder)
        {
            // The arguments follow the column list: group, template, mandatory flag, display
            // order.
            Execute("INSERT INTO tbCustomAttributeGroupAndCustomAttributeTemplateRelation (tbCustomAttributeGroup_ID, tbCustomAttributeTemplate_ID, isMandatory, displayOrder) VALUES (@p0, @p1, @p2, @p3)",
                    _customAttributeGroup, _customAttributeTemplate, _isMandatory, _displayOrder);
        }

        public void DeleteCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            Execute("DELETE FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation" + PAIR, _customAttributeGroup, _customAttributeTemplate);
        }

        public void DeleteCustomAttributeGroupRelations(CustomAttributeGroup _customAttributeGroup)
        {
            // Removes every template from the group in one statement; the templates themselves
            // stay.
            Execute("DELETE FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation WHERE tbCustomAttributeGroup_ID = @p0", _customAttributeGroup);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the template is not in the group.
        /// </summary>
        public void LoadCustomAttributeGroupAndCustomAttributeTemplateRelationProperties(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate, out bool _isMandatory, out int _displayOrder)
        {
            // Both values come from the same row, which is read once.
            DataRow row = Pair(_customAttributeGroup, _customAttributeTemplate);
            _isMandatory = Convert.ToBoolean(row["isMandatory"]);
            _displayOrder = Convert.ToInt32(row["displayOrder"]);
        }

        /// <summary>
        /// The templates of the group (tbCustomAttributeTemplate_ID, boCustomAttributeTemplateId,
        /// isMandatory, displayOrder) in display order.
        /// </summary>
        public DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup)
        {
            // Ties on displayOrder are broken by the template's business id, so templates at equal
            // positions keep a fixed order.
            return Query("SELECT r.tbCustomAttributeGroup_ID, r.tbCustomAttributeTemplate_ID, t.boCustomAttributeTemplateId, r.isMandatory, r.displayOrder"
                         + " FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation r JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = r.tbCustomAttributeTemplate_ID"
                         + " WHERE r.tbCustomAttributeGroup_ID = @p0 ORDER BY r.displayOrder, t.boCustomAttributeTemplateId", _customAttributeGroup);
        }

        /// <summary>
        /// The groups of the template's owner class and of the mandator (or of none), each with
        /// whether the template is in it (isAssigned) and, if so, its mandatory flag and display
        /// order there.
        /// </summary>
        public DataTable GetCustomAttributeGroupsAndCustomAttributeTemplateAssignmentForSelectedCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate, Mandator _mandator)
        {
            // Joining the template on its id and owner class keeps only groups of the template's
            // owner class. The LEFT JOIN keeps groups that do not hold the template; such a group
            // gets isAssigned false and null isMandatory and displayOrder.
            return Query("SELECT g.tbCustomAttributeGroup_ID, g.boCustomAttributeGroupId, g.ownerClass, g.isDefault, r.tbCustomAttributeTemplate_ID IS NOT NULL AS isAssigned, r.isMandatory, r.displayOrder"
                         + " FROM tbCustomAttributeGroup g JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = @p0 AND t.ownerClass = g.ownerClass"
                         + " LEFT JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID AND r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID"
                         + " WHERE (g.tbMandator_ID = @p1 OR g.tbMandator_ID IS NULL) ORDER BY g.boCustomAttributeGroupId", _customAttributeTemplate, _mandator);
        }

        /// <summary>
        /// The groups of the mandator (or of none) that hold the template, with its mandatory flag and
        /// display order there.
        /// </summary>
        public DataTable GetCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeTemplate _customAttributeTemplate, Mandator _mandator)
        {
            // This is an inner join, unlike the query above, so only groups that actually hold the
            // template appear.
            return Query("SELECT g.tbCustomAttributeGroup_ID, g.boCustomAttributeGroupId, r.tbCustomAttributeTemplate_ID, r.isMandatory, r.displayOrder"
                         + " FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation r JOIN tbCustomAttributeGroup g ON g.tbCustomAttributeGroup_ID = r.tbCustomAttributeGroup_ID"
                         + " WHERE r.tbCustomAttributeTemplate_ID = @p0 AND (g.tbMandator_ID = @p1 OR g.tbMandator_ID IS NULL) ORDER BY g.boCustomAttributeGroupId", _customAttributeTemplate, _mandator);
        }

        public void SaveDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(int _displayOrder, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            // The new value goes into @p2 after the group and template, so the arguments are
            // passed in PAIR order even though the method takes the display order first.
            Execute("UPDATE tbCustomAttributeGroupAndCustomAttributeTemplateRelation SET displayOrder = @p2" + PAIR, _customAttributeGroup, _customAttributeTemplate, _displayOrder);
        }

        public int GetDisplayOrderOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            // Throws through Pair when the template is not in the group, instead of returning a
            // default.
            return Convert.ToInt32(Pair(_customAttributeGroup, _customAttributeTemplate)["displayOrder"]);
        }

        public DataTable GetCustomAttributeTemplateByGroupAndDisplayOrder(CustomAttributeGroup _customAttributeGroup, int _displayOrder)
        {
            // The relation's columns are renamed so they do not collide with the template's own
            // columns, such as displayOrder. If several templates of the group share the display
            // order, each comes as its own row.
            return Query("SELECT t.*, r.isMandatory AS relationIsMandatory, r.displayOrder AS relationDisplayOrder FROM tbCustomAttributeTemplate t"
                         + " JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID"
                         + " WHERE r.tbCustomAttributeGroup_ID = @p0 AND r.displayOrder = @p1", _customAttributeGroup, _displayOrder);
        }

        public bool GetIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            // Like the display order read, this throws through Pair for a pair that is not linked.
            return Convert.ToBoolean(Pair(_customAttributeGroup, _customAttributeTemplate)["isMandatory"]);
        }

        public void SaveIsMandatoryFlagOfCustomAttributeGroupAndCustomAttributeTemplateAssignment(bool _isMandatory, CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            // Same parameter order as the display order update: group, template, then the new flag
            // as @p2.
            Execute("UPDATE tbCustomAttributeGroupAndCustomAttributeTemplateRelation SET isMandatory = @p2" + PAIR, _customAttributeGroup, _customAttributeTemplate, _isMandatory);
        }

        public void DeleteCustomAttributeTemplateRelations(CustomAttributeTemplate _customAttributeTemplate)
        {
            // Removes the template from every group at once.
            Execute("DELETE FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation WHERE tbCustomAttributeTemplate_ID = @p0", _customAttributeTemplate);
        }

        private DataRow Pair(CustomAttributeGroup _customAttributeGroup, CustomAttributeTemplate _customAttributeTemplate)
        {
            // Reads the pair's row. With no row, the exception names both ids; if several rows
            // match, only the first is used.
            DataTable table = Query("SELECT isMandatory, displayOrder FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation" + PAIR, _customAttributeGroup, _customAttributeTemplate);
            if (table.Rows.Count == 0) throw new Spring.Dao.EmptyResultDataAccessException("Template " + _customAttributeTemplate.Id + " is not in group " + _customAttributeGroup.Id);
            return table.Rows[0];
        }
    }
}
