using System.Data;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for IForwardScheduleOfChangesHistoryEntryDAO.
	/// </summary>
	public interface IForwardScheduleOfChangesHistoryEntryDAO
	{
		/// <summary>
		/// Provides a way to save a ForwardScheduleOfChangesHistoryEntry
		/// </summary>
		/// <param name="_forwardScheduleOfChangesHistoryEntry"></param>
		void Save(ForwardScheduleOfChangesHistoryEntry _forwardScheduleOfChangesHistoryEntry);

	    /// <summary>
	    /// Loads the HistoryEntries for a given FSC
	    /// </summary>
	    /// <param name="_fscID"></param>
	    /// <returns></returns>
	    DataTable LoadForwardScheduleOfChangesHistoryEntriesByFSCId(long _fscID);
	}
}
