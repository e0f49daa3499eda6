using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface ICaseNoteAndUserListManager
	/// </summary>
    public interface ICaseNoteAndUserListManager
    {
        /// <summary>
        /// Gets the case note and user list and order by date created.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        System.Data.DataTable GetCaseNoteAndUserListAndOrderByDateCreated(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Gets the problem note and user list and order by date created.
        /// </summary>
        /// <param name="_problem">The _problem.</param>
        /// <returns></returns>
        System.Data.DataTable GetProblemNoteAndUserListAndOrderByDateCreated(CalsaVel.Domain.Problem _problem);
    }
}
