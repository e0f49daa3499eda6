/*
 * Maintains the links between support categories and support teams through the injected DAO.
 * Updates replace links rather than comparing them: existing assignments are deleted first and the
 * wanted ones are written again.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of SupportCategorySupportTeamManager.
    /// </summary>
    public class SupportCategorySupportTeamManager : ISupportCategorySupportTeamManager
    {
        private ISupportCategorySupportTeamDAO supportCategorySupportTeamDAO;

        public ISupportCategorySupportTeamDAO SupportCategorySupportTeamDAO
        {
            set { supportCategorySupportTeamDAO = value; }
        }

        public void DeleteAssignedSupportCategoriesOfSupportTeam(SupportTeam _supportTeam)
        {
            supportCategorySupportTeamDAO.DeleteAssignedCategoriesOfSupportTeam(_supportTeam.Id);
        }

        public IList GetAssignedSupportTeamsByCategory(SupportCategory _supportCategory)
        {
            return supportCategorySupportTeamDAO.LoadAssignedSupportTeamsByCategory(_supportCategory);
        }

        public IList GetAvailableSupportTeams(SupportCategory _supportCategory, IList _assignedSupportTeams)
        {
            // The category is used only for its mandator; the already assigned list goes to the
            // DAO as it is.
            return supportCategorySupportTeamDAO.LoadAvailableSupportTeams(_assignedSupportTeams, _supportCategory.mandator);
        }

        public void UpdateAssignedSupportTeamsOfCategory(SupportCategory _currentCategory, IList _supportTeamIDs)
        {
            // All team links of the category are removed before the loop, so an empty list leaves
            // the category with no teams.
            supportCategorySupportTeamDAO.DeleteAssignedTeamsOfCategory(_currentCategory);
            for (int i = 0; i < _supportTeamIDs.Count; i++)
            {
                // Entries may be team objects or raw ids; ExtractIdFromObject turns both into a
                // long.
                long supportTeamID = ExtractIdFromObject(_supportTeamIDs[i]);
                supportCategorySupportTeamDAO.SaveAssignedTeamsOfCategory(_currentCategory, supportTeamID);
            }
        }

        /// <summary>
        /// A Persistent entry yields its Id. Anything else goes through Convert.ToInt64: 42 or "42"
        /// give 42, a null entry gives 0, and a non-numeric string throws FormatException.
        /// </summary>
        private long ExtractIdFromObject(object _currentData)
        {
            long result;
            if (_currentData is Persistent)
            {
                result = ((Persistent)_currentData).Id;
            }
            else
            {
                result = Convert.ToInt64(_currentData);
            }
            return result;
        }

        public void UpdateSupportTeamAndSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam, bool _reAssignSupportTeamSupportCategory)
        {
            // The pair is removed first in every case, so false means unassign and true means the
            // pair is written again after the delete.
            supportCategorySupportTeamDAO.DeleteSupportTeamSupportCategoryAssignment(_supportCategory, _supportTeam);
            if (_reAssignSupportTeamSupportCategory)
            {
                supportCategorySupportTeamDAO.SaveSupportTeamSupportCategoryAssignment(_supportCategory, _supportTeam);
            }
        }
    }
}
