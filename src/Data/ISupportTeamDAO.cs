/*
 * Declares the data access for support teams: loading one team by id or lists by filter, user or
 * mandator, saving and deleting teams, and returning sorted DataTable results, including a raw
 * export.
 */
using System;

/* A "using" declaration must appear before any declaration of
   namespaces and types in the source code file */

using System.Collections;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// Provides CRUD operations on the SupportTeam Domain Object
	/// </summary>
	public interface ISupportTeamDAO {

		SupportTeam LoadById(long _id);

		IList LoadDistinctSupportTeamsByFilter(SupportCategory _supportCategory, SupportLevel _supportLevel);

		IList LoadSupportTeamsByUser(User _user);

		void SaveSupportTeam(SupportTeam _supportTeam);
		void DeleteSupportTeam(SupportTeam _supportTeam);

		/// <summary>
		/// The four LoadSupportTeamsWithLevel overloads differ only in whether a search string, a
		/// level id, or both are given. The search string and the level id can only be told apart
		/// by argument type. Sort column and direction are always passed as strings.
		/// </summary>
		DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _sortColumn, string _sortDirection);
		DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _supportTeamSearch, string _sortColumn, string _sortDirection);
		DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, long _tbSupportLevelID, string _sortColumn, string _sortDirection);
		DataTable LoadRawDataExportSupportTeams(string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator);
		DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _supportTeamSearch, long _tbSupportLevelID, string _sortColumn, string _sortDirection);
		DataTable LoadSupportTeamsWithoutUser(long _tbMandatorID, string _sortColumn, string _sortDirection);

		IList LoadSupportTeams(Mandator _mandator);

		void UnassignSupportCasesOfSupportTeam(long _supportTeamID);
		/// <summary>
		/// Returns the team ids as one string rather than a list.
		/// </summary>
		string LoadSupportTeamIDListByUser(User _user);
	}
}
