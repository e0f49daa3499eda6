using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// List of methods for queries SupportCategory-SupportTeam mappings.
	/// </summary>
	public interface ISupportCategorySupportTeamDAO
	{
		/// <summary>
		/// Deletes the assigned categories of support team.
		/// </summary>
		/// <param name="_tbSupportTeamID">The support team ID.</param>
		void DeleteAssignedCategoriesOfSupportTeam(long _tbSupportTeamID);

		/// <summary>
		/// Loads the assigned support teams by category.
		/// </summary>
		/// <param name="_supportCategory">The _support category.</param>
		/// <returns></returns>
		IList LoadAssignedSupportTeamsByCategory(SupportCategory _supportCategory);

		/// <summary>
		/// Load available support teams.
		/// </summary>
		/// <param name="_assignedSupportTeams">The _assigned support teams.</param>
		/// <param name="_mandator">The mandator.</param>
		/// <returns></returns>
		IList LoadAvailableSupportTeams(IList _assignedSupportTeams, Mandator _mandator);

		/// <summary>
		/// Deletes the assigned teams of category.
		/// </summary>
		/// <param name="_currentCategory">The _current category.</param>
		void DeleteAssignedTeamsOfCategory(SupportCategory _currentCategory);

		/// <summary>
		/// Saves the assigned teams of category.
		/// </summary>
		/// <param name="_currentCategory">The _current category.</param>
		/// <param name="_supportTeamIDs">The support team ID´s.</param>
		void SaveAssignedTeamsOfCategory(SupportCategory _currentCategory, long _supportTeamIDs);

		/// <summary>
		/// saves a new mapping between support teams and support categories.
		/// </summary>
		/// <param name="_supportCategory">au.</param>
		/// <param name="_supportTeam">The _support team.</param>
		void SaveSupportTeamSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam);

		/// <summary>
		/// deletes a new mapping between support teams and support categories.
		/// </summary>
		/// <param name="_supportCategory">au.</param>
		/// <param name="_supportTeam">The _support team.</param>
		void DeleteSupportTeamSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam);
	}
}
