using System.Data.SqlClient;
using CalsaVel.Support;
using CalsaVel.Domain;
using System.Collections.Generic;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICaseSupportTeamManager.
    /// </summary>
    public interface ICaseSupportTeamManager
    {
        /// <summary>
        /// Checks and assigns the support team.
        /// </summary>
        /// <param name="_levelChangeMode">The _level change mode.</param>
        /// <param name="_supportTeams">The _support teams.</param>
        /// <param name="_currentIncident">The _current incident.</param>
        bool CheckAndAssignSupportTeam(LevelChangeMode _levelChangeMode, IList<SupportTeam> _supportTeams, Case _currentIncident);
    }
}
