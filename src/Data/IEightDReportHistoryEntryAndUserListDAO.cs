using CalsaVel.Domain;
using System.Data;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides a mean to view the HistoryEntryAndUserList.
	/// </summary>
	public interface IEightDReportHistoryEntryAndUserListDAO
	{
	    /// <summary>
	    /// Loads the history entries for a given report.
	    /// </summary>
	    /// <param name="_report">Current report</param>
	    /// <returns>DataTable that holds the history entries for a report.</returns>
	    DataTable LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(EightDReport _report);
	}
}
