/*
 * Reads and writes user-team assignments in tbUser_tbSupportTeam. Team lists are limited to one
 * mandator through tbSupportTeam.tbMandator_ID, except the variant over all mandators, and they
 * sort by name. To replace a user's teams for a mandator, call DeleteAssignedSupportTeamsOfUser,
 * then SaveAssignedSupportTeamOfUser for each team. The insert skips existing pairs, so repeats do
 * no harm.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The teams of a user are the rows of the relation table tbUser_tbSupportTeam.
    /// </summary>
    public class UserSupportTeamDAO : AbstractDAO, IUserSupportTeamDAO
    {
        public IList LoadAssignedUserSupportTeams(User _user, long _tbMandatorID)
        {
            // The user is bound as @p0 and the mandator id as @p1, so teams of other mandators the
            // user belongs to are left out.
            return LoadCollection<SupportTeam>("SELECT t.* FROM tbSupportTeam t JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ut.tbUser_ID = @p0 AND t.tbMandator_ID = @p1 ORDER BY t.name", _user, _tbMandatorID);
        }

        public IList LoadAssignedUserSupportTeamsOverAllMandators(User _user)
        {
            // Same join without a mandator condition: every team of the user, from all mandators,
            // sorted by name.
            return LoadCollection<SupportTeam>("SELECT t.* FROM tbSupportTeam t JOIN tbUser_tbSupportTeam ut ON ut.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ut.tbUser_ID = @p0 ORDER BY t.name", _user);
        }

        /// <summary>
        /// The teams of the mandator but the given ones (teams or team ids).
        /// </summary>
        public IList LoadAvailableUserSupportTeams(IList _excludeSupportTeams, long _tbMandatorID)
        {
            // An empty exclusion array makes "= ANY" false for each row, so every team of the
            // mandator is returned.
            return LoadCollection<SupportTeam>("SELECT * FROM tbSupportTeam WHERE tbMandator_ID = @p0 AND NOT (tbSupportTeam_ID = ANY(@p1)) ORDER BY name", _tbMandatorID, CaseQueryFilter.Ids(_excludeSupportTeams));
        }

        public void DeleteAssignedUsersOfSupportTeam(long _tbSupportTeam)
        {
            // Removes every member of the team in one statement; the team row itself stays.
            Execute("DELETE FROM tbUser_tbSupportTeam WHERE tbSupportTeam_ID = @p0", _tbSupportTeam);
        }

        public void DeleteAssignedSupportTeamsOfUser(long _tbUserID, long _tbMandatorID)
        {
            // Only teams of the given mandator are unassigned. Memberships under other mandators
            // survive, so per-mandator saves don't clear each other.
            Execute("DELETE FROM tbUser_tbSupportTeam WHERE tbUser_ID = @p0 AND tbSupportTeam_ID IN (SELECT tbSupportTeam_ID FROM tbSupportTeam WHERE tbMandator_ID = @p1)", _tbUserID, _tbMandatorID);
        }

        /// <summary>
        /// A team already assigned is not assigned twice.
        /// </summary>
        public void SaveAssignedSupportTeamOfUser(long _tbUserID, long _supportTeamID)
        {
            // With NOT EXISTS, saving (3, 9) twice still leaves one row.
            Execute("INSERT INTO tbUser_tbSupportTeam (tbUser_ID, tbSupportTeam_ID) SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM tbUser_tbSupportTeam WHERE tbUser_ID = @p0 AND tbSupportTeam_ID = @p1)", _tbUserID, _supportTeamID);
        }

        public void DeleteAssignedSupportTeamOfUser(long _tbUserID, long _supportTeamID)
        {
            // Removes one pair; when no such row exists, nothing changes.
            Execute("DELETE FROM tbUser_tbSupportTeam WHERE tbUser_ID = @p0 AND tbSupportTeam_ID = @p1", _tbUserID, _supportTeamID);
        }

        public IList LoadAssignedSupportTeamsUser(SupportTeam _supportTeam, string _sortField, string _sortOrder)
        {
            // The members of the team, sorted by UsersSortClause.OrderBy, with u.lastName given as
            // the default column.
            return LoadCollection<User>("SELECT u.* FROM tbUser u JOIN tbUser_tbSupportTeam ut ON ut.tbUser_ID = u.tbUser_ID WHERE ut.tbSupportTeam_ID = @p0"
                + UsersSortClause.OrderBy(_sortField, _sortOrder, "u.lastName"), _supportTeam);
        }

        public DataTable LoadSupportTeamsUserByFilter(SupportTeam _supportTeam, Mandator _mandator, bool _isAlreadyAssigned, string _sortField, string _sortOrder)
        {
            throw new NotSupportedException();
        }
    }
}
