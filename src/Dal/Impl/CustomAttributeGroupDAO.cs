/*
 * Loads and stores custom attribute groups of tbCustomAttributeGroup, which are keyed by owner
 * class and optionally by mandator. Two mandator rules appear. IS NOT DISTINCT FROM matches
 * exactly the given mandator, so a null one matches only groups without a mandator. The (= OR IS
 * NULL) form also adds the groups that belong to no mandator. Template counts and the cleanup of
 * attribute values read the link table tbCustomAttributeGroupAndCustomAttributeTemplateRelation.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CustomAttributeGroupDAO : AbstractDAO, ICustomAttributeGroupDAO
    {
        public CustomAttributeGroup LoadCustomAttributeGroupById(long _customAttributeGroupId)
        {
            return LoadById<CustomAttributeGroup>(_customAttributeGroupId);
        }

        public CustomAttributeGroup LoadCustomAttributeGroupByBoId(string _boCustomAttributeGroupId)
        {
            return LoadSingle<CustomAttributeGroup>("SELECT * FROM tbCustomAttributeGroup WHERE boCustomAttributeGroupId = @p0", _boCustomAttributeGroupId);
        }

        /// <summary>
        /// The default group of the owner class and mandator (none for a null mandator).
        /// </summary>
        public CustomAttributeGroup LoadDefaultCustomAttributeGroupByOwnerClass(string _ownerClass, Mandator _mandator)
        {
            return LoadSingle<CustomAttributeGroup>("SELECT * FROM tbCustomAttributeGroup WHERE ownerClass = @p0 AND isDefault = true AND tbMandator_ID IS NOT DISTINCT FROM @p1", _ownerClass, _mandator);
        }

        /// <summary>
        /// The group of the owner class and mandator that is assigned to the category
        /// (tbSupportCategory_tbCustomAttributeGroup); throws when there is none or more than one.
        /// </summary>
        public CustomAttributeGroup LoadDefaultCustomAttributeGroupByOwnerClassOrCategory(string _ownerClass, SupportCategory _category, Mandator _mandator)
        {
            // Goes from the category through its link table to the group; the owner class and the
            // mandator must also match exactly.
            return LoadSingle<CustomAttributeGroup>("SELECT g.* FROM tbCustomAttributeGroup g JOIN tbSupportCategory_tbCustomAttributeGroup r ON r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID"
                                                    + " WHERE r.tbSupportCategory_ID = @p0 AND g.ownerClass = @p1 AND g.tbMandator_ID IS NOT DISTINCT FROM @p2", _category, _ownerClass, _mandator);
        }

        /// <summary>
        /// The groups of the mandator and those of no mandator, of the owner class unless it is
        /// empty, with the number of their templates (templateCount).
        /// </summary>
        public DataTable LoadCustomAttributeGroups(Mandator _mandator, string _ownerClass, string _sortColumn, string _sortOrder)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("(g.tbMandator_ID = " + filter.P(_mandator) + " OR g.tbMandator_ID IS NULL)");
            // A null or empty owner class adds no condition, so groups of every owner class come.
            if (!string.IsNullOrEmpty(_ownerClass)) filter.Add("g.ownerClass = " + filter.P(_ownerClass));
            // templateCount is a correlated subquery counted per group, so a group without
            // templates shows 0 instead of being dropped as it would be by an inner join.
            string sql = "SELECT g.*, (SELECT count(*) FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation r WHERE r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID) AS templateCount"
                         + " FROM tbCustomAttributeGroup g" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "boCustomAttributeGroupId", 0), filter.Values);
        }

        public IList LoadDefaultCustomAttributeGroups(Mandator _mandator)
        {
            // Uses the (= OR IS NULL) form, so both the mandator's defaults and the defaults
            // without a mandator come, ordered by owner class.
            return LoadCollection<CustomAttributeGroup>("SELECT * FROM tbCustomAttributeGroup WHERE isDefault = true AND (tbMandator_ID = @p0 OR tbMandator_ID IS NULL) ORDER BY ownerClass", _mandator);
        }

        public IList LoadCustomAttributeGroupsByOwnerClass(string _ownerClass, Mandator _mandator)
        {
            // Unlike the defaults above, this query matches the mandator exactly, so groups
            // without a mandator are not included unless the mandator is null.
            return LoadCollection<CustomAttributeGroup>("SELECT * FROM tbCustomAttributeGroup WHERE ownerClass = @p0 AND tbMandator_ID IS NOT DISTINCT FROM @p1 ORDER BY boCustomAttributeGroupId", _ownerClass, _mandator);
        }

        public IList LoadCustomAttributeGroupsByCustomAttributeTemplate(CustomAttributeTemplate _template)
        {
            return LoadCollection<CustomAttributeGroup>("SELECT g.* FROM tbCustomAttributeGroup g JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID"
                                                        + " WHERE r.tbCustomAttributeTemplate_ID = @p0 ORDER BY g.boCustomAttributeGroupId", _template);
        }

        public int GetCustomAttributeTemplateCountForGroup(CustomAttributeGroup _group)
        {
            // Converts the count, which PostgreSQL returns as a bigint, to int.
            return Convert.ToInt32(Scalar("SELECT count(*) FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation WHERE tbCustomAttributeGroup_ID = @p0", _group));
        }

        public void DeleteCustomAttributeGroup(CustomAttributeGroup _group)
        {
            DeleteObject(_group);
        }

        public void SaveCustomAttributeGroup(CustomAttributeGroup _customAttributeGroup)
        {
            SaveObject(_customAttributeGroup);
        }

        /// <summary>
        /// Deletes at most _selectTop custom attributes stored under headers of the group whose
        /// templates no longer belong to the group; returns how many were deleted.
        /// </summary>
        public int DeleteAllObsoleteCustomAttributesWhichAreCustomAttributeHeadersAssigned(long _customAttributeGroupID, int _selectTop)
        {
            // The LIMIT sits in the subquery, so one call removes at most _selectTop rows. With
            // 1200 obsolete values and _selectTop 500, successive calls remove 500, 500, 200 and
            // then 0. The subquery has no ORDER BY, so which rows go first is not fixed. @p0 is
            // used twice: for the header's group and for the group's current templates.
            return Execute("DELETE FROM tbCustomAttribute WHERE tbCustomAttribute_ID IN (SELECT a.tbCustomAttribute_ID FROM tbCustomAttribute a"
                           + " JOIN tbCustomAttributeHeader h ON h.tbCustomAttributeHeader_ID = a.tbCustomAttributeHeader_ID WHERE h.tbCustomAttributeGroup_ID = @p0"
                           + " AND a.tbCustomAttributeTemplate_ID NOT IN (SELECT tbCustomAttributeTemplate_ID FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation WHERE tbCustomAttributeGroup_ID = @p0)"
                           + " LIMIT @p1)", _customAttributeGroupID, _selectTop);
        }
    }
}
