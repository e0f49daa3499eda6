/*
 * Reads the rights of a role and replaces them through the injected DAO.
 */
using System.Collections;
using Spring.Transaction.Interceptor;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description Of RoleRightManager.
    /// </summary>
    public class RoleRightManager : IRoleRightManager
    {
        #region variables

        private IRoleRightDAO roleRightDAO;
        #endregion

        #region properties

        public IRoleRightDAO RoleReightDAO
        {
            set { roleRightDAO = value; }
        }
        #endregion

        # region IRoleRightManager implementation

        public IList GetRightsByRoleID(long _tbRoleID)
        {
            return roleRightDAO.LoadRoleRights(_tbRoleID);
        }

        /// <summary>
        /// Uses the list overload of LoadRoleRights, keyed by the assigned roles instead of a
        /// single role id.
        /// </summary>
        public IList GetAvailableRoleRights(IList _assignedUserRoles)
        {
            return roleRightDAO.LoadRoleRights(_assignedUserRoles);
        }

        /// <summary>
        /// Replacement is delete-then-save: all rights of the role are removed, then the given list
        /// is saved, so an empty list leaves the role with no rights. Both calls run inside the one
        /// Transaction scope.
        /// </summary>
        [Transaction]
        public void UpdateAssignedRightsOfRole(long _tbRoleID, IList _tbRightIDs)
        {
            roleRightDAO.DeleteRightsOfRole(_tbRoleID);
            roleRightDAO.SaveRightsOfRole(_tbRoleID, _tbRightIDs);
        }
        #endregion
    }
}
