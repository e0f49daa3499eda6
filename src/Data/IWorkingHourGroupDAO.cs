using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for accessing workinghourgroups
	/// </summary>
	public interface IWorkingHourGroupDAO
	{
		/// <summary>
		/// loads all workinghourgroups but provided one
		/// </summary>
		System.Collections.IList LoadAllWorkingHourGroupsExceptProvidedAndOrderByName(WorkingHourGroup _workingHourGroup, Mandator _mandator);
		
		/// <summary>
		/// loads workinghourgroup by its id
		/// </summary>
		WorkingHourGroup LoadWorkingHourGroupById(long _id);

		/// <summary>
		/// Load all WorkingHourGroups by its Mandatorid
		/// </summary>
		System.Collections.IList GetWorkingHourGroupsByMandatorId(long _mandatorId);

		/// <summary>
		/// Load corresponding WorkingHourGroup by Case ID
		/// </summary>
		WorkingHourGroup GetWorkingHourGroupByCaseId(long _caseId);

		/// <summary>
		/// Load corresponding WorkingHourGroup by SupportCategory ID
		/// </summary>
		WorkingHourGroup GetWorkingHourGroupBySupportCategoryId(long _categoryId);
	}
}
