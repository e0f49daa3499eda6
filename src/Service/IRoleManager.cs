/*
 * Declares role management: lookup, listing, saving and copying together with right lists,
 * deletion singly or by an ArrayList of ids, DataSet searches, and a check that a role name is
 * unique for a role id.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;


namespace CalsaVel.Service
{
    public interface IRoleManager
    {
        void DeleteRole(Role _role);
        void DeleteRolesById(ArrayList roleIDs);

        Role GetRoleById(long _Id);

        IList GetAllRoles();

        void SaveRole(Role _role, IList _assignedRightIDs);

        DataSet SearchRoles(string boRoleId, string sortColumn, string sortDirection);

        DataSet GetRolesSortedByBoRoleId();

        bool ValidateRoleNameToBeUniqueForRoleID(string roleName, long roleID);

        Role CopyRole(Role roleToCopy, IList rightsToCopy);
    }
}
