using System;
using System.Collections.Generic;
using System.Security.Principal;
using CalsaVel.Domain;


namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseSupportTeamManager : ICaseSupportTeamManager
    {
        #region methods
        
        public IUserContextManager UserContextManager { get; set; }

        /// <summary>
        /// Attempts to find a unique support team
        /// or start the 'manually assign support team' process if the level change is not possible without it
        /// </summary>
        public bool CheckAndAssignSupportTeam(LevelChangeMode _levelChangeMode, IList<SupportTeam> _supportTeams, Case _currentIncident)
        {
            IPrincipal currentPrincipal = UserContextManager.CurrentPrincipal;
            bool teamAssignmentCollected;
            int supportTeamCount;

            switch (_levelChangeMode)
            {
                case LevelChangeMode.Current:
                    // For the current level the assignment already counts as done unless the role
                    // requires a team and none is set yet.
                    teamAssignmentCollected = (!currentPrincipal.IsInRole("Case.AssignSupportTeam.Required") || (_currentIncident.supportTeam != null));
                    break;
                case LevelChangeMode.Next:
                case LevelChangeMode.Previous:
                    // Moving to the next or previous level always forces the team to be chosen
                    // again.
                    teamAssignmentCollected = false;
                    break;
                default:
                    throw new ArgumentException("LevelChangeMode '" + _levelChangeMode + "' is not handled.", "_levelChangeMode");
            }

            if (!teamAssignmentCollected)
            {
                // The old team is cleared before any choice is made, so a failed assignment leaves
                // the case with no team.
                _currentIncident.supportTeam = null;
                supportTeamCount = _supportTeams.Count;

                // A single candidate is assigned automatically only when the role makes assignment
                // required.
                if ((supportTeamCount == 1) && currentPrincipal.IsInRole("Case.AssignSupportTeam.Required"))
                {
                    //if exactly one support team has to be assigned and rights exist: set and validate.
                    _currentIncident.supportTeam = _supportTeams[0];
                    teamAssignmentCollected = true;
                }
                else
                {
                    //if assignment is possible, just validate for now
                    //the client has to add a request to get this team assigned
                    //otherwise skip the assignment and validate
                    if (supportTeamCount <= 1 ||
                        !(currentPrincipal.IsInRole("Case.AssignSupportTeam")
                          || currentPrincipal.IsInRole("Case.AssignSupportTeam.Required")))
                    {
                        // Returns true with no team when there is at most one candidate or the
                        // user has no assignment role; false means the client must ask for a
                        // manual choice.
                        teamAssignmentCollected = true;
                    }
                }
            }
            return teamAssignmentCollected;
        }

        #endregion
    }
}
