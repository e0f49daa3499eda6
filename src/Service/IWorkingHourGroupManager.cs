/*
 * Declares read-only lookups of working hour groups by id, mandator, case or support category.
 */
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
	public interface IWorkingHourGroupManager
	{
		/// <summary>
		/// Leaves the given group out of the name-sorted result.
		/// </summary>
		IList GetAllWorkingHourGroupsExceptProvidedAndOrderByName(WorkingHourGroup _workingHourGroup);
		WorkingHourGroup GetWorkingHourGroupById(long _id);
        IList GetWorkingHourGroupsByMandatorId(long _mandatorId);
		WorkingHourGroup GetWorkingHourGroupByCaseId(long _caseId);
		WorkingHourGroup GetWorkingHourGroupByCategory(long _supportCategoryId);
	}
}
