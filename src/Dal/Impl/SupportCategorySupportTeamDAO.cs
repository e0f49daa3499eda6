/*
 * Reads and writes the rows of tbSupportCategory_tbSupportTeam that link support categories to
 * support teams. Each method runs one SQL statement through Execute or LoadCollection of
 * AbstractDAO, with its arguments bound in order to @p0 and @p1. Links can be removed per team,
 * per category or per single pair, but each insert adds only one pair, so replacing a category's
 * teams takes DeleteAssignedTeamsOfCategory and then one insert per team.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The teams of a category are the rows of the relation table tbSupportCategory_tbSupportTeam.
    /// </summary>
    public class SupportCategorySupportTeamDAO : AbstractDAO, ISupportCategorySupportTeamDAO
    {
        public void DeleteAssignedCategoriesOfSupportTeam(long _tbSupportTeamID)
        {
            // Removes every link of the team, whatever its category; the team and category rows
            // themselves stay.
            Execute("DELETE FROM tbSupportCategory_tbSupportTeam WHERE tbSupportTeam_ID = @p0", _tbSupportTeamID);
        }

        public IList LoadAssignedSupportTeamsByCategory(SupportCategory _supportCategory)
        {
            // The join yields only team rows linked to the category, sorted by name; a category
            // without links gives an empty list.
            return LoadCollection<SupportTeam>("SELECT t.* FROM tbSupportTeam t JOIN tbSupportCategory_tbSupportTeam ct ON ct.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ct.tbSupportCategory_ID = @p0 ORDER BY t.name", _supportCategory);
        }

        /// <summary>
        /// The teams of the mandator but the given ones (teams or team ids).
        /// </summary>
        public IList LoadAvailableSupportTeams(IList _assignedSupportTeams, Mandator _mandator)
        {
            // NOT (id = ANY(...)) keeps the mandator's teams whose id is not in the array built
            // from the given list; with an empty array ANY is false, so every team of the mandator
            // comes back.
            return LoadCollection<SupportTeam>("SELECT * FROM tbSupportTeam WHERE tbMandator_ID = @p0 AND NOT (tbSupportTeam_ID = ANY(@p1)) ORDER BY name", _mandator, CaseQueryFilter.Ids(_assignedSupportTeams));
        }

        public void DeleteAssignedTeamsOfCategory(SupportCategory _currentCategory)
        {
            Execute("DELETE FROM tbSupportCategory_tbSupportTeam WHERE tbSupportCategory_ID = @p0", _currentCategory);
        }

        public void SaveAssignedTeamsOfCategory(SupportCategory _currentCategory, long _supportTeamIDs)
        {
            // Adds a single link, with the long bound as the team id of that row.
            Execute("INSERT INTO tbSupportCategory_tbSupportTeam (tbSupportCategory_ID, tbSupportTeam_ID) VALUES (@p0, @p1)", _currentCategory, _supportTeamIDs);
        }

        public void SaveSupportTeamSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam)
        {
            Execute("INSERT INTO tbSupportCategory_tbSupportTeam (tbSupportCategory_ID, tbSupportTeam_ID) VALUES (@p0, @p1)", _supportCategory, _supportTeam);
        }

        public void DeleteSupportTeamSupportCategoryAssignment(SupportCategory _supportCategory, SupportTeam _supportTeam)
        {
            Execute("DELETE FROM tbSupportCategory_tbSupportTeam WHERE tbSupportCategory_ID = @p0 AND tbSupportTeam_ID = @p1", _supportCategory, _supportTeam);
        }
    }
}
