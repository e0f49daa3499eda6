/*
 * Manages priority groups through a data access object. The current user's role decides which
 * mandator a saved group belongs to and which groups are listed. Deleting and copying a group also
 * walk its priorities in sort order through the priority manager, and both carry Spring's
 * Transaction attribute. The three collaborators are injected through write-only properties and
 * must be set before any method runs.
 */
using System.Data;
using System.Collections;

using Spring.Transaction.Interceptor;

using CalsaVel.Domain;
using CalsaVel.Data;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of CasePriorityGroupManager.
    /// </summary>
    public class CasePriorityGroupManager : ICasePriorityGroupManager
    {
        private ICasePriorityGroupDAO casePriorityGroupDAO;
        private ICasePriorityManager casePriorityManager;
        private IUserContextManager userContextManager;

        /* ---------------------- Spring methods -----------------------*/
        /// <summary>
        /// Getter/Setter
        /// </summary>
        public ICasePriorityGroupDAO CasePriorityGroupDAO
        {
            set { casePriorityGroupDAO = value; }
        }

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public ICasePriorityManager CasePriorityManager
        {
            set { casePriorityManager = value; }
        }

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        public CasePriorityGroup GetPriorityGroupById(long _id)
        {
            return casePriorityGroupDAO.LoadById(_id);
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        public void Save(CasePriorityGroup _priorityGroup)
        {
            // Every save stamps the mandator of the current user's role and replaces any mandator
            // the group already had, so a group saved by a user of another mandator moves to that
            // mandator.
            Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
            _priorityGroup.mandator = mandator;

            casePriorityGroupDAO.Save(_priorityGroup);
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        [Transaction]
        public void Delete(long _priorityGroupID)
        {
            try
            {
                // If this load or the priority lookup raises EmptyResultDataAccessException, the
                // catch below skips every remaining step. The exception is swallowed, so it does
                // not roll back the transaction.
                CasePriorityGroup _priorityGroup = casePriorityGroupDAO.LoadById(_priorityGroupID);
                
                // get all prios for this group
                IList _prios = casePriorityManager.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(_priorityGroup);
                
                // delete prios
                for (int j = 0; j < _prios.Count; j++)
                {
                    // Priorities are deleted one by one before the group, so the group is removed
                    // only after all its priorities are gone.
                    CasePriority _prio = _prios[j] as CasePriority;
                    casePriorityManager.DeleteCasePriority(_prio);
                }

                // finally delete group
                casePriorityGroupDAO.Delete(_priorityGroup);
            }
            catch(EmptyResultDataAccessException)
            {
                //Nothing to do
            }
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        [Transaction]
        public CasePriorityGroup CopyPriorityGroup(CasePriorityGroup _priorityGroupToCopy)
        {
            CasePriorityGroup _priorityGroupCopy = new CasePriorityGroup();

            // Only the business id is carried over, with _2 appended: copying GOLD gives GOLD_2,
            // and copying that gives GOLD_2_2. Save then assigns the current user's mandator, not
            // the source group's.
            _priorityGroupCopy.boPriorityGroupId = _priorityGroupToCopy.boPriorityGroupId + "_2";
            Save(_priorityGroupCopy);

            // now copy all priorities
            try
            {
                // Each priority is copied into the already saved new group; if the lookup raises
                // EmptyResultDataAccessException, the copy is still returned without priorities.
                IList _prios = casePriorityManager.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(_priorityGroupToCopy);
                foreach (CasePriority prio in _prios)
                {
                    casePriorityManager.CopyPriority(prio, _priorityGroupCopy);
                }
            }
            catch (EmptyResultDataAccessException)
            {
                //Nothing to do
            }
            return _priorityGroupCopy;
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        public DataSet GetAllPriorityGroups(string _sortColumn, string _sortDirection)
        {
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;
            
            // The sort column and direction are passed to the data access object unchanged.
            DataSet _priorityGroupDataSet = casePriorityGroupDAO.LoadAllPriorityGroups(_mandator.Id, _sortColumn, _sortDirection);
            return _priorityGroupDataSet;
        }

        /// <summary>
        /// <see cref="ICasePriorityGroupManager"/>
        /// </summary>
        public IList GetAllPriorityGroupsExceptProvidedAndOrderByName(CasePriorityGroup _casePriorityGroup)
        {
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return casePriorityGroupDAO.LoadAllPriorityGroupsExceptProvidedAndOrderByName(_casePriorityGroup, _mandator);
        }
    }
}
