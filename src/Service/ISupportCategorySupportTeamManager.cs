using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Manages which support teams are assigned to which support categories.
    /// </summary>
    public interface ISupportCategorySupportTeamManager
    {

        // DELETE ASSIGNED SUPPORT CATEGORIES OF SUPPORT TEAM
        void DeleteAssignedSupportCategoriesOfSupportTeam(SupportTeam _supportTeam);

        // GET ASSIGNED SUPPORT TEAMS BY CATEGORY
        IList GetAssignedSupportTeamsByCategory (SupportCategory _currentCategory);

        // GetAvailableSupportTeams
        IList GetAvailableSupportTeams(SupportCategory _supportCategory, IList _assignedSupportTeams);

        // UPDATE ASSIGNED SUPPORT TEAMS OF CATEGORY
        void UpdateAssignedSupportTeamsOfCategory(SupportCategory _currentCategory, IList _supportTeamIDs);

        // UPDATE ASSIGNED SUPPORT CATEGORIES OF SUPPORT TEAM
        void UpdateSupportTeamAndSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam, bool _reAssignSupportTeamSupportCategory);
    }
}
