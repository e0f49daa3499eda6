/*
 * Writes history entries of service level agreements and reads one agreement's entries back as a
 * table.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ServiceLevelAgreementHistoryEntryDAO : AbstractDAO, IServiceLevelAgreementHistoryEntryDAO
    {
        public void Save(ServiceLevelAgreementHistoryEntry _slaHistoryEntry)
        {
            SaveObject(_slaHistoryEntry);
        }

        /// <summary>
        /// The agreement's entries in the order they were written.
        /// </summary>
        public DataTable LoadSlaHistoryEntriesBySlaId(long _slaId)
        {
            // The entry id breaks ties between entries with the same dateCreated, so their order
            // stays fixed.
            return Query("SELECT * FROM tbServiceLevelAgreementHistoryEntry WHERE tbServiceLevelAgreement_ID = @p0 ORDER BY dateCreated, tbServiceLevelAgreementHistoryEntry_ID", _slaId);
        }
    }
}
