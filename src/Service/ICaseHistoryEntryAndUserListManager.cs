using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseHistoryEntryAndUserListManager.
	/// </summary>
    public interface ICaseHistoryEntryAndUserListManager
    {
        /// <summary>
        /// Gets the case history entry and user list and order by date created.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        System.Data.DataTable GetCaseHistoryEntryAndUserListAndOrderByDateCreated(CalsaVel.Domain.Case _case);
    }
}
