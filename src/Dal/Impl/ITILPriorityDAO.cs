/*
 * Loads, saves and deletes ITIL priorities in tbITILPriority. A list holds the priorities of one
 * discriminator type and one mandator, sorted by the requested column with boITILPriorityId as the
 * default. Single priorities are loaded by id.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ITILPriorityDAO : AbstractDAO, IITILPriorityDAO
    {
        public IList LoadITILPrioritiesByType(string _ITILPriorityType, Mandator _mandator, string _sortColumn, string _sortOrder)
        {
            // The type string is compared exactly with the discriminator column, so an unknown
            // type matches no rows.
            return LoadCollection<ITILPriority>("SELECT * FROM tbITILPriority WHERE discriminator = @p0 AND tbMandator_ID = @p1"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "boITILPriorityId"), _ITILPriorityType, _mandator);
        }

        public ITILPriority LoadITILPriorityById(long _itilPriority_ID)
        {
            return LoadById<ITILPriority>(_itilPriority_ID);
        }

        public void SaveITILPriority(ITILPriority _itilPriority)
        {
            SaveObject(_itilPriority);
        }

        public void DeleteITILPriorityById(ITILPriority _itilPriority)
        {
            DeleteObject(_itilPriority);
        }
    }
}
