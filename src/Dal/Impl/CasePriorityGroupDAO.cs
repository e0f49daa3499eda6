/*
 * Loads, saves and deletes case priority groups through the AbstractDAO helpers. It also lists a
 * mandator's groups, either as a sortable DataSet or as objects with one group left out. Values
 * are passed by position and bound to @p0, @p1 in the order given.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CasePriorityGroupDAO : AbstractDAO, ICasePriorityGroupDAO
    {
        public CasePriorityGroup LoadById(long _priorityGroupID)
        {
            return LoadById<CasePriorityGroup>(_priorityGroupID);
        }

        public void Delete(CasePriorityGroup _priorityGroup)
        {
            DeleteObject(_priorityGroup);
        }

        public void Save(CasePriorityGroup _priorityGroup)
        {
            SaveObject(_priorityGroup);
        }

        /// <summary>
        /// One table, the groups of the mandator.
        /// </summary>
        public DataSet LoadAllPriorityGroups(long _tbMandatorID, string _sortColumn, string _sortDirection)
        {
            DataSet dataSet = new DataSet();
            // The mandator id is bound as @p0, and the ORDER BY text from UsersSortClause.OrderBy,
            // with boPriorityGroupId as the default column, is appended after the WHERE clause.
            dataSet.Tables.Add(Query("SELECT * FROM tbPriorityGroup WHERE tbMandator_ID = @p0" + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "boPriorityGroupId"), _tbMandatorID));
            return dataSet;
        }

        public IList LoadAllPriorityGroupsExceptProvidedAndOrderByName(CasePriorityGroup _priorityGroup, Mandator _mandator)
        {
            // A null group binds 0 as @p1, so the exclusion only drops a row whose id is 0.
            return LoadCollection<CasePriorityGroup>("SELECT * FROM tbPriorityGroup WHERE tbMandator_ID = @p0 AND tbPriorityGroup_ID <> @p1 ORDER BY boPriorityGroupId",
                _mandator, _priorityGroup != null ? _priorityGroup.Id : 0L);
        }
    }
}
