/*
 * Single query returning a DataTable of one EightDReport's history entries combined with user
 * data.
 */
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportHistoryEntryAndUserListManager.
    /// </summary>
    public interface IEightDReportHistoryEntryAndUserListManager
    {
        DataTable GetEightDReportHistoryEntryAndUserListAndOrderByDateCreated(EightDReport _report);
    }
}
