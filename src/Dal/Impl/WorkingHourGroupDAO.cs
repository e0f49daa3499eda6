/*
 * Loads working-hour groups from tbWorkingHourGroup through the AbstractDAO helpers. Groups are
 * found by id, by mandator, or by following a support case or support category to its group with
 * SQL joins.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class WorkingHourGroupDAO : AbstractDAO, IWorkingHourGroupDAO
    {
        public IList LoadAllWorkingHourGroupsExceptProvidedAndOrderByName(WorkingHourGroup _workingHourGroup, Mandator _mandator)
        {
            // A null group passes 0 as the id to exclude, so no group is left out unless one has
            // id 0. The result is sorted by boWorkingHourGroupId.
            return LoadCollection<WorkingHourGroup>("SELECT * FROM tbWorkingHourGroup WHERE tbMandator_ID = @p0 AND tbWorkingHourGroup_ID <> @p1 ORDER BY boWorkingHourGroupId",
                _mandator, _workingHourGroup != null ? _workingHourGroup.Id : 0L);
        }

        public WorkingHourGroup LoadWorkingHourGroupById(long _id)
        {
            return LoadById<WorkingHourGroup>(_id);
        }

        public IList GetWorkingHourGroupsByMandatorId(long _mandatorId)
        {
            // This method takes the mandator's numeric id, while the method above takes a Mandator
            // object.
            return LoadCollection<WorkingHourGroup>("SELECT * FROM tbWorkingHourGroup WHERE tbMandator_ID = @p0 ORDER BY boWorkingHourGroupId", _mandatorId);
        }

        /// <summary>
        /// The group of the case's support category.
        /// </summary>
        public WorkingHourGroup GetWorkingHourGroupByCaseId(long _caseId)
        {
            // Both joins are inner joins, so a case without a category, or a category without a
            // group, yields no row.
            return LoadSingle<WorkingHourGroup>("SELECT g.* FROM tbWorkingHourGroup g JOIN tbSupportCategory c ON c.tbWorkingHourGroup_ID = g.tbWorkingHourGroup_ID JOIN tbSupportCase s ON s.tbSupportCategory_ID = c.tbSupportCategory_ID WHERE s.tbSupportCase_ID = @p0", _caseId);
        }

        public WorkingHourGroup GetWorkingHourGroupBySupportCategoryId(long _categoryId)
        {
            // This is the category-to-group join from GetWorkingHourGroupByCaseId without the case
            // step.
            return LoadSingle<WorkingHourGroup>("SELECT g.* FROM tbWorkingHourGroup g JOIN tbSupportCategory c ON c.tbWorkingHourGroup_ID = g.tbWorkingHourGroup_ID WHERE c.tbSupportCategory_ID = @p0", _categoryId);
        }
    }
}
