/*
 * Manages support teams: lookups, mandator-scoped searches, access checks against a case's
 * category and level, deletion together with dependent links, and copying a team with its users.
 * Searches and GetSupportTeams take the mandator from the current user's active role, so they need
 * a current user with a role. Deletion and copying coordinate the user-team and category-team
 * managers with the team DAO. All four dependencies are injected through write-only setters.
 */
using System;
using System.Collections;
using System.Data;
using Spring.Transaction.Interceptor;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of SupportTeamManager.
    /// </summary>
    public class SupportTeamManager : ISupportTeamManager
    {
        private ISupportTeamDAO supportTeamDAO;
        private IUserContextManager userContextManager;
        private IUserSupportTeamManager userSupportTeamManager;
        private ISupportCategorySupportTeamManager supportCategorySupportTeamManager;

        public ISupportTeamDAO SupportTeamDAO
        {
            set { supportTeamDAO = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        public IUserSupportTeamManager UserSupportTeamManager
        {
            set { userSupportTeamManager = value; }
        }

        public ISupportCategorySupportTeamManager SupportCategorySupportTeamManager
        {
            set { supportCategorySupportTeamManager = value; }
        }

        /// <summary>
        /// Returns false when either argument is null. Otherwise it loads every team of the user
        /// and compares by Id, so a separate team object with the same Id still matches.
        /// </summary>
        public bool IsUserAssignedToSupportTeam(User _user, SupportTeam _supportTeam)
        {
            bool result = false;
            if (_user != null && _supportTeam != null)
            {
                IList supportTeamsOfUser = GetSupportTeamsByUser(_user);
                foreach (SupportTeam supportTeam in supportTeamsOfUser)
                {
                    if (supportTeam.Id == _supportTeam.Id)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public SupportTeam GetSupportTeamById(long _id)
        {
            return supportTeamDAO.LoadById(_id);
        }

        /// <summary>
        /// Returns the teams eligible for a category and level pair;
        /// IsSupportTeamAllowedToAccessSupportCase depends on it.
        /// </summary>
        public IList GetDistinctSupportTeamsByFilter(SupportCategory _supportCategory, SupportLevel _supportLevel)
        {
            return supportTeamDAO.LoadDistinctSupportTeamsByFilter(_supportCategory, _supportLevel);
        }

        public IList GetSupportTeamsByUser(User _user)
        {
            return supportTeamDAO.LoadSupportTeamsByUser(_user);
        }

        /// <summary>
        /// The DAO returns the user's team ids as one string, not as a list.
        /// </summary>
        public string GetSupportTeamIDListByUser(User _user)
        {
            return supportTeamDAO.LoadSupportTeamIDListByUser(_user);
        }

        public void SaveSupportTeam(SupportTeam _supportTeam)
        {
            supportTeamDAO.SaveSupportTeam(_supportTeam);
        }

        /// <summary>
        /// Runs in one Transaction scope: the team's user links, category links and case
        /// assignments are cleared before the team row itself is deleted.
        /// </summary>
        [Transaction]
        public void DeleteSupportTeamAndDependenciesById(long _id)
        {
            // An EmptyResultDataAccessException from any step, for example an id with no team, is
            // caught and ignored, so the method returns normally.
            try
            {
                SupportTeam supportTeam = GetSupportTeamById(_id);
                userSupportTeamManager.DeleteAssignedUsersOfSupportTeam(supportTeam);
                supportCategorySupportTeamManager.DeleteAssignedSupportCategoriesOfSupportTeam(supportTeam);
                supportTeamDAO.UnassignSupportCasesOfSupportTeam(supportTeam.Id);
                supportTeamDAO.DeleteSupportTeam(supportTeam);
            }
            catch (Spring.Dao.EmptyResultDataAccessException) { }
        }

        public DataTable SearchSupportTeamsWithLevel(string _sortColumn, string _sortDirection)
        {
            // A current user without a role or mandator makes this line throw before the DAO is
            // called.
            long mandatorID = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            return supportTeamDAO.LoadSupportTeamsWithLevel(mandatorID, _sortColumn, _sortDirection);
        }

        /// <summary>
        /// This overload adds a free-text team filter to the mandator scope.
        /// </summary>
        public DataTable SearchSupportTeamsWithLevel(string _supportTeamSearch, string _sortColumn, string _sortDirection)
        {
            long mandatorID = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            return supportTeamDAO.LoadSupportTeamsWithLevel(mandatorID, _supportTeamSearch, _sortColumn, _sortDirection);
        }

        /// <summary>
        /// This overload restricts the results to a single support level, given by its id.
        /// </summary>
        public DataTable SearchSupportTeamsWithLevel(long _tbSupportLevelID, string _sortColumn, string _sortDirection)
        {
            long mandatorID = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            return supportTeamDAO.LoadSupportTeamsWithLevel(mandatorID, _tbSupportLevelID, _sortColumn, _sortDirection);
        }

        /// <summary>
        /// Same mandator scoping, for teams without users.
        /// </summary>
        public DataTable SearchSupportTeamsWithOutUser(string _sortColumn, string _sortDirection)
        {
            long mandatorID = this.userContextManager.CurrentUser.currentRole.mandator.Id;
            return supportTeamDAO.LoadSupportTeamsWithoutUser(mandatorID, _sortColumn, _sortDirection);
        }

        /// <summary>
        /// Check if the provided support team can access the provided support case
        /// </summary>
        /// <param name="_supportTeam">the support team</param>
        /// <param name="_currentCase">the support case</param>
        /// <returns>True if the support team can access the provided support case</returns>
        public bool IsSupportTeamAllowedToAccessSupportCase(SupportTeam _supportTeam, Case _currentCase)
        {
            bool result = false;
            // Access depends only on the case's support category and support level; a null case
            // throws here.
            IList supportTeams = GetDistinctSupportTeamsByFilter(_currentCase.supportCategory, _currentCase.supportLevel);
            for (int i = 0; i < supportTeams.Count; i++)
            {
                // Entries that are not SupportTeam become null through as and are skipped.
                SupportTeam supportTeam = supportTeams[i] as SupportTeam;
                if (supportTeam != null && supportTeam.Equals(_supportTeam))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public DataTable SearchRawDataExportSupportTeams(string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator)
        {
            return supportTeamDAO.LoadRawDataExportSupportTeams(_sortColumn, _sortDirection, _prepareForGUI, _mandator);
        }

        public IList GetSupportTeams()
        {
            // Limited to the mandator of the current user's active role.
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            IList supportTeamList = supportTeamDAO.LoadSupportTeams(mandator);
            return supportTeamList;
        }

        public SupportTeam CopySupportTeam(SupportTeam _supportTeamToCopy)
        {
            SupportTeam copiedSupportTeam = new SupportTeam();
            // Only the name, mandator and support level are copied; the name gets "_2" appended,
            // so "Helpdesk" becomes "Helpdesk_2".
            copiedSupportTeam.name = _supportTeamToCopy.name + "_2";
            copiedSupportTeam.mandator = _supportTeamToCopy.mandator;
            copiedSupportTeam.supportLevel = _supportTeamToCopy.supportLevel;
            // Saved before the user loop, since the assignments below use copiedSupportTeam.Id.
            SaveSupportTeam(copiedSupportTeam);
            // Clears any user links stored for the new team's id before the source team's users
            // are assigned.
            userSupportTeamManager.DeleteAssignedUsersOfSupportTeam(copiedSupportTeam);

            // The source team's users are fetched with empty strings for the two string arguments;
            // a null or empty result leaves the copy without users.
            IList result = userSupportTeamManager.GetAssignedSupportTeamsUser(_supportTeamToCopy, string.Empty, string.Empty);
            if (result != null && result.Count > 0)
            {
                foreach (User user in result)
                {
                    userSupportTeamManager.AssignSupportTeamToUser(user, copiedSupportTeam.Id);
                }
            }

            return copiedSupportTeam;
        }
    }
}
