using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access to load a UserSupportTeam object from storage
	/// </summary>
	public interface IUserSupportTeamDAO
	{
		/// <summary>
		/// Loads all assigned UserSupportTeam for a given user (assigned = named in tbUser_tbSupportTeam)
		/// </summary>
		/// <param name="_user">User</param>
		/// <param name="_tbMandatorID">long</param>
		/// <returns>IList</returns>
		IList LoadAssignedUserSupportTeams(User _user, long _tbMandatorID);

		/// <summary>
		/// Loads all assigned UserSupportTeam for a given user (assigned = named in tbUser_tbSupportTeam)
		/// </summary>
		/// <param name="_user">User</param>
		/// <returns>IList</returns>
		IList LoadAssignedUserSupportTeamsOverAllMandators(User _user);

		/// <summary>
		/// Loads all not yet assigned UserSupportTeam for a given user (assigned = named in tbUser_tbSupportTeam, you need to pass the already assigned one's as parameter)
		/// </summary>
		/// <param name="_excludeSupportTeams">IList</param>
		/// <param name="_tbMandatorID">long</param>
		/// <returns>IList</returns>
		IList LoadAvailableUserSupportTeams(IList _excludeSupportTeams, long _tbMandatorID);
		
		/// <summary>
		/// Deletes all mapped users of a support team
		/// </summary>
		void DeleteAssignedUsersOfSupportTeam(long _tbSupportTeam);

		/// <summary>
		/// Deletes all mapped support for a user
		/// </summary>
		/// <param name="_tbUserID">tbUserID</param>
		/// <param name="_tbMandatorID">tbMandatorID</param>
		void DeleteAssignedSupportTeamsOfUser(long _tbUserID, long _tbMandatorID);

		/// <summary>
		/// Saves a mapping for support team and user
		/// </summary>
		/// <param name="_tbUserID"></param>
		/// <param name="_supportTeamID"></param>
		void SaveAssignedSupportTeamOfUser(long _tbUserID, long _supportTeamID);

		/// <summary>
		/// Deletes a mapping between support team and user
		/// </summary>
		/// <param name="_tbUserID"></param>
		/// <param name="_supportTeamID"></param>
		void DeleteAssignedSupportTeamOfUser(long _tbUserID, long _supportTeamID);

		/// <summary>
		/// Loads all assigned users for the given support team
		/// </summary>
		/// <param name="_supportTeam">SupportTeam</param>
		/// <param name="_sortField">string</param>
		/// <param name="_sortOrder">string</param>
		/// <returns>IList</returns>
		IList LoadAssignedSupportTeamsUser(SupportTeam _supportTeam, string _sortField, string _sortOrder);

		/// <summary>
		/// Loads the users of a team
		/// </summary>
		/// <param name="_supportTeam">SupportTeam</param>
		/// <param name="_mandator">Mandator</param>
		/// <param name="_sortField">string</param>
		/// <param name="_sortOrder">string</param>
		/// <seealso cref="CalsaVel.Data.IUserSupportTeamDAO.LoadAssignedSupportTeamsUser"/>
		/// <returns>DataTable</returns>
		DataTable LoadSupportTeamsUserByFilter(SupportTeam _supportTeam, Mandator _mandator, bool _isAlreadyAssigned, string _sortField, string _sortOrder);
	}
}
