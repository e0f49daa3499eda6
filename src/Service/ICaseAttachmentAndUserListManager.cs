/*
 * Declares two queries that return attachments together with user data as a DataTable. Both take
 * the sort column and sort order as plain strings.
 */
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseAttachmentAndUserListManager.
	/// </summary>
    public interface ICaseAttachmentAndUserListManager
    {
        System.Data.DataTable GetCaseAttachmentAndUserList(CalsaVel.Domain.Case _case, 
                                                    string _sortColumn, 
                                                    string _sortOrder);

        /// <summary>
        /// Same shape as the case query, but keyed by a problem.
        /// </summary>
        System.Data.DataTable GetProblemAttachmentAndUserList(CalsaVel.Domain.Problem _problem, 
                                                    string _sortColumn, 
                                                    string _sortOrder);
    }
}
