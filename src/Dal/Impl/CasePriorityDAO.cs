/*
 * Stores case priorities within their priority groups, together with their per-locale
 * descriptions. Descriptions are separate tbDescription rows, linked to a priority only by the
 * relation table. So creating one takes SavePriority, SavePriorityDescription and then
 * SavePriorityDescriptionMapping. Removing one takes the mapping rows
 * (DeleteCasePriorityDescriptionMapping), the description rows (DeleteCasePriorityDescriptions)
 * and the priority itself. The read methods join the same relation table to fetch descriptions for
 * one locale, for one priority, or for all priorities at once.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The descriptions of a priority are the tbDescription rows named in the relation table
    /// tbPriority_tbDescription.
    /// </summary>
    public class CasePriorityDAO : AbstractDAO, ICasePriorityDAO
    {
        /// <summary>
        /// Throws EmptyResultDataAccessException when the group has no priority.
        /// </summary>
        public int LoadMaxSortValueOfPriorityGroup(CasePriorityGroup _priorityGroup)
        {
            // MAX over no rows still returns one row holding NULL, so an empty group arrives here
            // as null or DBNull rather than as an empty result. For sort values 10, 20 and 30 the
            // result is 30.
            object max = Scalar("SELECT MAX(sortValue) FROM tbPriority WHERE tbPriorityGroup_ID = @p0", _priorityGroup);
            if (max == null || max == DBNull.Value) throw new Spring.Dao.EmptyResultDataAccessException("No priority in group " + _priorityGroup.Id);
            return Convert.ToInt32(max);
        }

        public void SavePriority(CasePriority _priority)
        {
            SaveObject(_priority);
        }

        public void SavePriorityDescription(Description _description)
        {
            SaveObject(_description);
        }

        public void SavePriorityDescriptionMapping(CasePriority _priority, Description _description)
        {
            // Writes only the link row, so the priority and the description must both already be
            // saved for their ids to be linked.
            Execute("INSERT INTO tbPriority_tbDescription (tbPriority_ID, tbDescription_ID) VALUES (@p0, @p1)", _priority, _description);
        }

        public void RemoveDefaultPriorityFlagFromAllPrioritiesOfGroup(CasePriorityGroup _priorityGroup)
        {
            // Clears the flag on every priority of the group; afterwards none is marked default
            // until one is saved with the flag set.
            Execute("UPDATE tbPriority SET isDefault = false WHERE tbPriorityGroup_ID = @p0", _priorityGroup);
        }

        /// <summary>
        /// The priorities of the group with their description in the locale (NULL where none).
        /// </summary>
        public DataTable LoadCasePrioritiesByGroup(long _tbPriorityGroupID, long _tbLocaleID, string _sortColumn, string _sortDirection)
        {
            // A scalar subquery may return at most one row, hence LIMIT 1. Wrapping the select as
            // q turns description into an ordinary column, so the sort clause can name it like the
            // priority columns. The sort falls back to sortValue.
            return Query("SELECT * FROM (SELECT p.*, (SELECT d.description FROM tbPriority_tbDescription pd JOIN tbDescription d ON d.tbDescription_ID = pd.tbDescription_ID"
                + " WHERE pd.tbPriority_ID = p.tbPriority_ID AND d.tbLocale_ID = @p1 LIMIT 1) AS description FROM tbPriority p WHERE p.tbPriorityGroup_ID = @p0) q"
                + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "sortValue"), _tbPriorityGroupID, _tbLocaleID);
        }

        public void DeleteCasePriority(CasePriority _priority)
        {
            DeleteObject(_priority);
        }

        public void DeleteCasePriorityDescriptionMapping(CasePriority _priority)
        {
            Execute("DELETE FROM tbPriority_tbDescription WHERE tbPriority_ID = @p0", _priority);
        }

        public void DeleteCasePriorityDescriptions(IList _descriptions)
        {
            // Removes the description rows only; links to them in tbPriority_tbDescription are
            // left to DeleteCasePriorityDescriptionMapping. An empty id array matches no row.
            Execute("DELETE FROM tbDescription WHERE tbDescription_ID = ANY(@p0)", CaseQueryFilter.Ids(_descriptions));
        }

        public CasePriority LoadById(long _id)
        {
            return LoadById<CasePriority>(_id);
        }

        /// <summary>
        /// A null priority leaves none out.
        /// </summary>
        public IList LoadCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(CasePriority _casePriority, CasePriorityGroup _priorityGroup)
        {
            return LoadCollection<CasePriority>("SELECT * FROM tbPriority WHERE tbPriorityGroup_ID = @p0 AND tbPriority_ID <> @p1 ORDER BY sortValue",
                _priorityGroup, _casePriority != null ? _casePriority.Id : 0L);
        }

        /// <summary>
        /// Null when the priority has no description in the locale.
        /// </summary>
        public Description LoadCasePriorityDescription(CasePriority _casePriority, Locale _locale)
        {
            // Ordering by id before LIMIT 1 picks the lowest-id description when the locale has
            // several.
            IList descriptions = LoadCollection<Description>("SELECT d.* FROM tbDescription d JOIN tbPriority_tbDescription pd ON pd.tbDescription_ID = d.tbDescription_ID"
                + " WHERE pd.tbPriority_ID = @p0 AND d.tbLocale_ID = @p1 ORDER BY d.tbDescription_ID LIMIT 1", _casePriority, _locale);
            return descriptions.Count == 0 ? null : (Description)descriptions[0];
        }

        public IList LoadAllCasePriorities()
        {
            return LoadCollection<CasePriority>("SELECT * FROM tbPriority ORDER BY tbPriority_ID");
        }

        public DataTable LoadAllCasePriorityDescriptions()
        {
            // One row per link. The locale is LEFT JOINed, so a description whose locale row is
            // missing still appears, with a NULL boLocaleId.
            return Query("SELECT l.boLocaleId, pd.tbPriority_ID, d.description FROM tbPriority_tbDescription pd JOIN tbDescription d ON d.tbDescription_ID = pd.tbDescription_ID"
                + " LEFT JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID");
        }

        public CasePriority LoadDefaultCasePriorityByCasePriorityGroup(CasePriorityGroup _casePriorityGroup)
        {
            throw new NotSupportedException();
        }

        public IList LoadCasePriorityDescriptions(CasePriority _casePriority)
        {
            return LoadCollection<Description>("SELECT d.* FROM tbDescription d JOIN tbPriority_tbDescription pd ON pd.tbDescription_ID = d.tbDescription_ID WHERE pd.tbPriority_ID = @p0 ORDER BY d.tbDescription_ID", _casePriority);
        }

        public int LoadPriorityCountWithSamePriorityName(string _priorityName, long _tbPriorityID, long _tbPriorityGroupID)
        {
            // Counts other priorities in the same group with the same boPriorityId, leaving out
            // the priority with the given id. For example, if a group holds "High" as ids 5 and 7,
            // checking "High" for id 5 gives 1.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbPriority WHERE boPriorityId = @p0 AND tbPriority_ID <> @p1 AND tbPriorityGroup_ID = @p2", _priorityName, _tbPriorityID, _tbPriorityGroupID));
        }
    }
}
