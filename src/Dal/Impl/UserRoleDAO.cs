/*
 * Reads and writes the user-role assignments in tbUser_tbRole and checks rights through
 * tbRole_tbRight. Every query is SQL text whose values are bound as @p0, @p1 in the order of the
 * call's arguments. The role lists share CustomerRoles, which adds the isCustomerRole filter only
 * when asked, and all of them sort by boRoleId. To replace a user's roles for one mandator, first
 * call DeleteAssignedRolesOfUser, which removes only that mandator's assignments. Then call
 * SaveAssignedRolesOfUser, which inserts each id through SaveAssignedRoleOfUser and skips pairs
 * already present.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The roles of a user are the rows of the relation table tbUser_tbRole, the rights of a role
    /// those of tbRole_tbRight.
    /// </summary>
    public class UserRoleDAO : AbstractDAO, IUserRoleDAO
    {
        public bool DoesUserPossessesRight(User _user, string _boRightId)
        {
            // True when any role of the user links to a right with this boRightId. There is no
            // mandator condition, so roles of every mandator count.
            return Convert.ToBoolean(Scalar("SELECT EXISTS (SELECT 1 FROM tbUser_tbRole ur JOIN tbRole_tbRight rr ON rr.tbRole_ID = ur.tbRole_ID "
                + "JOIN tbRight r ON r.tbRight_ID = rr.tbRight_ID WHERE ur.tbUser_ID = @p0 AND r.boRightId = @p1)", _user, _boRightId));
        }

        public IList LoadUserRoles(User _user, bool _onlyCustomerRoles)
        {
            return LoadCollection<Role>("SELECT r.* FROM tbRole r JOIN tbUser_tbRole ur ON ur.tbRole_ID = r.tbRole_ID WHERE ur.tbUser_ID = @p0"
                + CustomerRoles(_onlyCustomerRoles, "r.") + " ORDER BY r.boRoleId", _user);
        }

        public IList LoadUserRoles(User _user, long _tbMandator_ID, bool _onlyCustomerRoles)
        {
            return LoadCollection<Role>("SELECT r.* FROM tbRole r JOIN tbUser_tbRole ur ON ur.tbRole_ID = r.tbRole_ID WHERE ur.tbUser_ID = @p0 AND r.tbMandator_ID = @p1"
                + CustomerRoles(_onlyCustomerRoles, "r.") + " ORDER BY r.boRoleId", _user, _tbMandator_ID);
        }

        /// <summary>
        /// The roles of the mandator but the given ones (roles or role ids).
        /// </summary>
        public IList LoadUserRoles(IList _rolesToExclude, long _tbMandator_ID, bool _onlyCustomerRoles)
        {
            // When the exclusion array is empty, "= ANY" is false for every row, so every role of
            // the mandator comes back.
            return LoadCollection<Role>("SELECT * FROM tbRole WHERE tbMandator_ID = @p0 AND NOT (tbRole_ID = ANY(@p1))"
                + CustomerRoles(_onlyCustomerRoles, string.Empty) + " ORDER BY boRoleId", _tbMandator_ID, CaseQueryFilter.Ids(_rolesToExclude));
        }

        public void DeleteAssignedRolesOfUser(long _tbUserID, long _tbMandator_ID)
        {
            // The subquery limits the delete to roles of this mandator, so the user's roles under
            // other mandators stay assigned.
            Execute("DELETE FROM tbUser_tbRole WHERE tbUser_ID = @p0 AND tbRole_ID IN (SELECT tbRole_ID FROM tbRole WHERE tbMandator_ID = @p1)", _tbUserID, _tbMandator_ID);
        }

        public void SaveAssignedRolesOfUser(long _tbUserID, IList _substituteRoleIDs)
        {
            // Ids already assigned, or listed twice, add no second row, because
            // SaveAssignedRoleOfUser skips existing pairs.
            foreach (long roleId in CaseQueryFilter.Ids(_substituteRoleIDs))
            {
                SaveAssignedRoleOfUser(_tbUserID, roleId);
            }
        }

        public void DeleteUserAssignmentOfRole(Role _role)
        {
            // Unassigns the role from every user at once; rows of tbRole and tbUser are not
            // touched.
            Execute("DELETE FROM tbUser_tbRole WHERE tbRole_ID = @p0", _role);
        }

        /// <summary>
        /// A role already assigned is not assigned twice.
        /// </summary>
        public void SaveAssignedRoleOfUser(long _userId, long _roleId)
        {
            // INSERT … SELECT with NOT EXISTS inserts zero rows when the pair exists. Calling it
            // twice with (5, 7) leaves one row.
            Execute("INSERT INTO tbUser_tbRole (tbUser_ID, tbRole_ID) SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM tbUser_tbRole WHERE tbUser_ID = @p0 AND tbRole_ID = @p1)", _userId, _roleId);
        }

        public void DeleteAssignRoleToUser(long _userId, long _roleId)
        {
            Execute("DELETE FROM tbUser_tbRole WHERE tbUser_ID = @p0 AND tbRole_ID = @p1", _userId, _roleId);
        }

        /// <summary>
        /// The alias is a prefix: "r." gives " AND r.isCustomerRole = TRUE", and an empty alias
        /// suits the unaliased query. False adds nothing, so non-customer roles are never filtered
        /// out.
        /// </summary>
        private static string CustomerRoles(bool _onlyCustomerRoles, string _alias)
        {
            return _onlyCustomerRoles ? " AND " + _alias + "isCustomerRole = TRUE" : string.Empty;
        }
    }
}
