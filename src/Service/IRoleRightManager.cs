/*
 * Declares reading the rights of a role by id, the rights available for given user roles, and
 * updating a role's assigned rights by id list.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IRoleRightManager
    {
        IList GetRightsByRoleID(long _tbRoleID);

        IList GetAvailableRoleRights(IList _assignedUserRoles);

        void UpdateAssignedRightsOfRole(long _tbRoleID, IList _tbRightIDs);

    }
}
