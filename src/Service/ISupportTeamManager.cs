using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Support teams, their users and search views.
    /// </summary>
    public interface ISupportTeamManager
    {
        // IS USER ASSIGNED TO SUPPORT TEAM
        bool IsUserAssignedToSupportTeam(User _user, SupportTeam _supportTeam);
        
        // GET SUPPORT TEAM BY ID
        SupportTeam GetSupportTeamById(long _id);
        
        // GET SUPPORT TEAMS BY FILTER
        IList GetDistinctSupportTeamsByFilter(SupportCategory _supportCategory, SupportLevel _supportLevel);

        // GET SUPPORT TEAMS BY USER
        IList GetSupportTeamsByUser(User _user);

        // GET SUPPORT TEAM ID LIST BY USER
        string GetSupportTeamIDListByUser(User _user);

        // SAVE SUPPORT TEAM
        void SaveSupportTeam(SupportTeam _supportTeam);

        // DELETE SUPPORT TEAM (With Dependencies)
        void DeleteSupportTeamAndDependenciesById(long _id);
		
        // GetSupportTeamSearchView
        DataTable SearchSupportTeamsWithLevel(string _sortColumn, string _sortDirection);

        //GetSupportTeamSearchView with search String
        DataTable SearchSupportTeamsWithLevel(string _supportTeamSearch, string _sortColumn, string _sortDirection);

        // GetSupportTeamSearchView with Search-ID
        DataTable SearchSupportTeamsWithLevel(long _tbSupportLevelID, string _sortColumn, string _sortDirection);

        // GetSupportTeamSearchView without user
        DataTable SearchSupportTeamsWithOutUser(string _sortColumn, string _sortDirection);

        // IS SUPPORT TEAM ALLOWED TO ACCESS SUPPORT Case
        bool IsSupportTeamAllowedToAccessSupportCase(SupportTeam _supportTeam, Case _currentCase);

         // GetRawDataExportSupportTeams
        DataTable SearchRawDataExportSupportTeams(string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator);

        /// <summary>
        /// Returns all support teams.
        /// </summary>
        IList GetSupportTeams();

        /// <summary>
        /// Creates a copy of the given support team.
        /// </summary>
        SupportTeam CopySupportTeam(SupportTeam _supportTeamToCopy);
    }
}
