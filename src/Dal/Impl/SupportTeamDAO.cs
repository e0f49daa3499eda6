/*
 * Loads and saves the support teams of a mandator with their user and category links, and builds
 * DataTables for team lists and exports. Most DataTable lists start from TeamsWithLevel, which
 * already ends in a WHERE on the mandator, so each overload appends further conditions with AND
 * and finishes with the ORDER BY text from UsersSortClause.OrderBy. Object loads go through
 * LoadById and LoadCollection, and saves and deletes through SaveObject and DeleteObject of
 * AbstractDAO.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Teams are assigned to users in tbUser_tbSupportTeam and to support categories in
    /// tbSupportCategory_tbSupportTeam. The team lists carry the team's columns and the level's
    /// name as supportLevelName.
    /// </summary>
    public class SupportTeamDAO : AbstractDAO, ISupportTeamDAO
    {
        private const string TeamsWithLevel = "SELECT t.*, l.name AS supportLevelName FROM tbSupportTeam t LEFT JOIN tbSupportLevel l ON l.tbSupportLevel_ID = t.tbSupportLevel_ID WHERE t.tbMandator_ID = @p0";

        public SupportTeam LoadById(long _id)
        {
            return LoadById<SupportTeam>(_id);
        }

        /// <summary>
        /// The teams of the support level that are assigned to the category.
        /// </summary>
        public IList LoadDistinctSupportTeamsByFilter(SupportCategory _supportCategory, SupportLevel _supportLevel)
        {
            // EXISTS returns each team once however many link rows match; @p0 is the category and
            // @p1 the level, following the order of the arguments after the SQL rather than their
            // place in the text.
            return LoadCollection<SupportTeam>("SELECT t.* FROM tbSupportTeam t WHERE t.tbSupportLevel_ID = @p1 AND EXISTS "
                + "(SELECT 1 FROM tbSupportCategory_tbSupportTeam ct WHERE ct.tbSupportTeam_ID = t.tbSupportTeam_ID AND ct.tbSupportCategory_ID = @p0) ORDER BY t.name",
                _supportCategory, _supportLevel);
        }

        public IList LoadSupportTeamsByUser(User _user)
        {
            // Only teams linked to the user through tbUser_tbSupportTeam come back, sorted by
            // name; a user without links gets an empty list.
            return LoadCollection<SupportTeam>("SELECT t.* FROM tbSupportTeam t JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ut.tbUser_ID = @p0 ORDER BY t.name", _user);
        }

        public void SaveSupportTeam(SupportTeam _supportTeam)
        {
            SaveObject(_supportTeam);
        }

        public void DeleteSupportTeam(SupportTeam _supportTeam)
        {
            DeleteObject(_supportTeam);
        }

        public DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _sortColumn, string _sortDirection)
        {
            // The ORDER BY text is appended last because SQL needs every condition before it.
            return Query(TeamsWithLevel + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "name"), _tbMandatorID);
        }

        /// <summary>
        /// The teams whose name contains the search text.
        /// </summary>
        public DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _supportTeamSearch, string _sortColumn, string _sortDirection)
        {
            // ILIKE matches anywhere in the name and ignores case. A null search becomes the empty
            // string, and '%' || '' || '%' matches every non-null name, so no filter applies.
            // Percent and underscore in the text keep their pattern meaning.
            return Query(TeamsWithLevel + " AND t.name ILIKE '%' || @p1 || '%'" + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "name"), _tbMandatorID, _supportTeamSearch ?? string.Empty);
        }

        public DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, long _tbSupportLevelID, string _sortColumn, string _sortDirection)
        {
            // This is the same list limited to one level id, so a team without a level never
            // matches.
            return Query(TeamsWithLevel + " AND t.tbSupportLevel_ID = @p1" + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "name"), _tbMandatorID, _tbSupportLevelID);
        }

        /// <summary>
        /// One row per team and member (a team without members has one row with empty user
        /// columns); for the GUI only the names, else also the ids.
        /// </summary>
        public DataTable LoadRawDataExportSupportTeams(string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            // Both column sets name the team column supportTeam, so "supportTeam", passed as the
            // third argument of OrderBy, names a column in either shape.
            string columns = _prepareForGUI
                ? "t.name AS supportTeam, l.name AS supportLevel, u.loginName, u.firstName, u.lastName"
                : "t.tbSupportTeam_ID, t.name AS supportTeam, t.tbSupportLevel_ID, l.name AS supportLevel, u.tbUser_ID, u.loginName, u.firstName, u.lastName";
            // The chain of LEFT JOINs keeps teams without a level or without members; a team with
            // three members yields three rows.
            return Query("SELECT " + columns + " FROM tbSupportTeam t LEFT JOIN tbSupportLevel l ON l.tbSupportLevel_ID = t.tbSupportLevel_ID "
                + "LEFT JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = t.tbSupportTeam_ID LEFT JOIN tbUser u ON u.tbUser_ID = ut.tbUser_ID WHERE t.tbMandator_ID = @p0"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "supportTeam"), _mandator);
        }

        public DataTable LoadSupportTeamsWithLevel(long _tbMandatorID, string _supportTeamSearch, long _tbSupportLevelID, string _sortColumn, string _sortDirection)
        {
            // The search text (@p1) and the level id (@p2) must both hold.
            return Query(TeamsWithLevel + " AND t.name ILIKE '%' || @p1 || '%' AND t.tbSupportLevel_ID = @p2" + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "name"),
                _tbMandatorID, _supportTeamSearch ?? string.Empty, _tbSupportLevelID);
        }

        public DataTable LoadSupportTeamsWithoutUser(long _tbMandatorID, string _sortColumn, string _sortDirection)
        {
            // NOT EXISTS keeps only teams that have no row in tbUser_tbSupportTeam.
            return Query(TeamsWithLevel + " AND NOT EXISTS (SELECT 1 FROM tbUser_tbSupportTeam ut WHERE ut.tbSupportTeam_ID = t.tbSupportTeam_ID)"
                + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "name"), _tbMandatorID);
        }

        public IList LoadSupportTeams(Mandator _mandator)
        {
            return LoadCollection<SupportTeam>("SELECT * FROM tbSupportTeam WHERE tbMandator_ID = @p0 ORDER BY name", _mandator);
        }

        public void UnassignSupportCasesOfSupportTeam(long _supportTeamID)
        {
            // The team's cases stay, with a NULL team id; the team row itself is untouched.
            Execute("UPDATE tbSupportCase SET tbSupportTeam_ID = NULL WHERE tbSupportTeam_ID = @p0", _supportTeamID);
        }

        /// <summary>
        /// The ids of the user's teams, separated by commas ("" for none).
        /// </summary>
        public string LoadSupportTeamIDListByUser(User _user)
        {
            // The ids come in ascending order, so a user in teams 7 and 3 gets "3,7".
            DataTable table = Query("SELECT tbSupportTeam_ID FROM tbUser_tbSupportTeam WHERE tbUser_ID = @p0 ORDER BY tbSupportTeam_ID", _user);
            string[] ids = new string[table.Rows.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = Convert.ToString(table.Rows[i]["tbSupportTeam_ID"]);
            }
            // With no rows the array is empty and string.Join returns the empty string.
            return string.Join(",", ids);
        }
    }
}
