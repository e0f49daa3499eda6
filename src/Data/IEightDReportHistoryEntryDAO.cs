using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides a mean to save an load HistoryEntries to the Database
	/// </summary>
	public interface IEightDReportHistoryEntryDAO
	{
        /// <summary>
        /// Loads a EightDReportHistoryEntry by given Id
        /// </summary>
        /// <param name="_id">Id of the EightDReportHistoryEntry to be loaded.</param>
        /// <returns>corresponding EightDReportHistoryEntry</returns>
        EightDReportHistoryEntry LoadById(long _id);

	    /// <summary>
	    /// Saves a EightDReportHistoryEntry to the Database
	    /// </summary>
	    /// <param name="_eightDReportHistoryEntry"></param>
	    void Save(EightDReportHistoryEntry _eightDReportHistoryEntry);
	}
}
