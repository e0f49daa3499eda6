/*
 * Loads, saves and prunes the links between a support case and its ITIL priorities in
 * tbCaseITILPriority. Each row is addressed through the case and priority it joins.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseITILPriorityDAO : AbstractDAO, ICaseITILPriorityDAO
    {
        public CaseITILPriority LoadById(long _Id)
        {
            return LoadById<CaseITILPriority>(_Id);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the case has no link to the priority.
        /// </summary>
        public CaseITILPriority LoadByCaseAndITILPriority(Case _case, ITILPriority _ITILPrioritiy)
        {
            return LoadSingle<CaseITILPriority>("SELECT * FROM tbCaseITILPriority WHERE tbSupportCase_ID = @p0 AND tbITILPriority_ID = @p1", _case, _ITILPrioritiy);
        }

        public void Save(CaseITILPriority _itilPriority)
        {
            SaveObject(_itilPriority);
        }

        public void DeleteCaseITILPrioritiesExceptProvidedITILPriorities(Case _case, IList _retainedITILPriorities)
        {
            // Deletes every link of the case whose priority id is not in the retained list. If the
            // id array is empty, ANY yields false, so every link of the case is deleted. A row
            // with a NULL priority id makes the NOT expression NULL and stays.
            Execute("DELETE FROM tbCaseITILPriority WHERE tbSupportCase_ID = @p0 AND NOT (tbITILPriority_ID = ANY(@p1))", _case, CaseQueryFilter.Ids(_retainedITILPriorities));
        }

        public IList LoadCaseITILPrioritiesByCase(Case _case)
        {
            return LoadCollection<CaseITILPriority>("SELECT * FROM tbCaseITILPriority WHERE tbSupportCase_ID = @p0 ORDER BY tbCaseITILPriority_ID", _case);
        }
    }
}
