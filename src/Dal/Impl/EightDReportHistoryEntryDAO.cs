/*
 * Loads 8D report history entries by ID and saves them, passing straight through to AbstractDAO's
 * generic LoadById and SaveObject.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EightDReportHistoryEntryDAO : AbstractDAO, IEightDReportHistoryEntryDAO
    {
        public EightDReportHistoryEntry LoadById(long _id)
        {
            return LoadById<EightDReportHistoryEntry>(_id);
        }

        public void Save(EightDReportHistoryEntry _eightDReportHistoryEntry)
        {
            SaveObject(_eightDReportHistoryEntry);
        }
    }
}
