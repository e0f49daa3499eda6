/*
 * Passes working hour group queries to a data access object injected through a write-only
 * property. Only the except-provided listing reads the current user's role to pick the mandator;
 * the other lookups use the ids their callers supply.
 */
using System.Collections;

using CalsaVel.Domain;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of WorkingHourGroupManager.
    /// </summary>
    public class WorkingHourGroupManager : IWorkingHourGroupManager
    {
        private IUserContextManager userContextManager;

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        private IWorkingHourGroupDAO workingHourGroupDAO;

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public IWorkingHourGroupDAO WorkingHourGroupDAO
        {
            set { workingHourGroupDAO = value; }
        }

        /// <summary>
        /// <see cref="IWorkingHourGroupManager"/>
        /// </summary>
        public IList GetAllWorkingHourGroupsExceptProvidedAndOrderByName(WorkingHourGroup _workingHourGroup)
        {
            // The mandator comes from the current user's role, so the list is limited to that
            // mandator and leaves out the given group.
            Mandator _mandator = userContextManager.CurrentUser.currentRole.mandator;

            return workingHourGroupDAO.LoadAllWorkingHourGroupsExceptProvidedAndOrderByName(_workingHourGroup, _mandator);
        }

        /// <summary>
        /// <see cref="IWorkingHourGroupManager"/>
        /// </summary>
        public WorkingHourGroup GetWorkingHourGroupById(long _id)
        {
            return workingHourGroupDAO.LoadWorkingHourGroupById(_id);
        }

        /// <summary>
        /// <see cref="IWorkingHourGroupManager"/>
        /// </summary>
        public IList GetWorkingHourGroupsByMandatorId(long _mandatorId)
        {
            // Takes the mandator id from the caller, not from the current user, so it can return
            // groups of any mandator.
            return workingHourGroupDAO.GetWorkingHourGroupsByMandatorId(_mandatorId);
        }

        /// <summary>
        /// <see cref="IWorkingHourGroupManager"/>
        /// </summary>
        public WorkingHourGroup GetWorkingHourGroupByCaseId(long _caseId)
        {
            // This lookup goes through a case id and the one below through a support category id;
            // the data access object resolves both.
            return workingHourGroupDAO.GetWorkingHourGroupByCaseId(_caseId);
        }

        /// <summary>
        /// <see cref="IWorkingHourGroupManager"/>
        /// </summary>
        public WorkingHourGroup GetWorkingHourGroupByCategory(long _supportCategoryId)
        {
            return workingHourGroupDAO.GetWorkingHourGroupBySupportCategoryId(_supportCategoryId);
        }

    }
}
