/*
 * Manages roles for the mandator of the current user's selected role: lookups, searches, saving
 * with right assignments, copying, and deleting a role together with its dependent records. All
 * collaborators arrive through write-only properties and must be set before any method runs.
 * SaveRole, DeleteRole and DeleteRolesById carry Spring's Transaction attribute, so their several
 * DAO calls are meant to run inside one transaction.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
  public class RoleManager : IRoleManager
  {
    #region Dependency Injection properties

    private IRoleDAO roleDAO;
    public IRoleDAO RoleDAO { set { roleDAO = value; } }

    private IRoleAndDescriptionDAO roleAndDescriptionDAO;
    public IRoleAndDescriptionDAO RoleAndDescriptionDAO { set { roleAndDescriptionDAO = value; } }

    private IUserRoleDAO userRoleDAO;
    public IUserRoleDAO UserRoleDAO { set { userRoleDAO = value; } }

    private IRoleRightDAO roleRightDAO;
    public IRoleRightDAO RoleRightDAO { set { roleRightDAO = value; } }

    private IUserDAO userDAO;
    public IUserDAO UserDAO { set { userDAO = value; } }

    private IRoleRightManager roleRightManager;
    public IRoleRightManager RoleRightManager { set { roleRightManager = value; } }

    private IUserContextManager userContextManager;
    public IUserContextManager UserContextManager
    {
      set { userContextManager = value; }
    }

    private IPersonalizationManager personalizationManager;
    public IPersonalizationManager PersonalizationManager { set { personalizationManager = value; } }
    #endregion

    public Role GetRoleById(long _Id)
    {
      Role result = roleDAO.LoadById(_Id);
      return result;
    }

    public IList GetAllRoles()
    {
      // Mandator-scoped reads take the mandator from the current user's selected role, so the
      // result depends on which role that user has selected.
      long currentMandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
      return roleDAO.GetAllRoles(currentMandatorId);
    }

    [Transaction]
    public void SaveRole(Role _role, IList _assignedRightIDs)
    {
      // The change time is stamped in UTC before persisting. The save runs before the right
      // update, which is keyed by _role.Id.
      _role.lastChangeDate = System.DateTime.UtcNow;
      roleDAO.SaveOrUpdate(_role);

      //save the rights of the role
      roleRightManager.UpdateAssignedRightsOfRole(_role.Id, _assignedRightIDs);
    }

    [Transaction]
    public void DeleteRolesById(ArrayList roleIDs)
    {
      // Each entry goes through Convert.ToInt64, so ids may arrive as strings or other numeric
      // types; a string that does not parse throws FormatException.
      for (int i = 0; i < roleIDs.Count; i++)
      {
        long roleID = System.Convert.ToInt64(roleIDs[i]);
        Role role = null;
        // A role that cannot be loaded raises EmptyResultDataAccessException, which is swallowed,
        // so that id is skipped and the remaining ids are still deleted.
        try
        {
          role = roleDAO.LoadById(roleID);
        }
        catch (EmptyResultDataAccessException) { }

        if (role != null)
        {
          DeleteRole(role);
        }
      }
    }

    /// <summary>
    /// Records that refer to the role are removed first: descriptions, user assignments, rights,
    /// users' current-role selection and personalization data. The role row itself is deleted last.
    /// </summary>
    [Transaction]
    public void DeleteRole(Role _role)
    {
      //delete the descriptions of the role
      roleAndDescriptionDAO.DeleteDescriptionsOfRole(_role);

      //delete user assignments of this role
      userRoleDAO.DeleteUserAssignmentOfRole(_role);

      //delete rights of the role
      roleRightDAO.DeleteRightsOfRole(_role.Id);

      //delete this role from users, which has this role as their currently selected role 
      userDAO.ResetCurrentRoleAssignmentForAllUsers(_role);

      personalizationManager.DeleteAll(_role);

      roleDAO.Delete(_role);
    }

    public DataSet GetRolesSortedByBoRoleId()
    {
      long currentMandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
      // Reuses the DAO search with an empty boRoleId filter and a fixed ascending sort on
      // boRoleId.
      return roleDAO.SearchRoles(string.Empty, currentMandatorId, "boRoleId", "ASC");
    }

    public DataSet SearchRoles(string boRoleId, string sortColumn, string sortDirection)
    {
      long currentMandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
      return roleDAO.SearchRoles(boRoleId, currentMandatorId, sortColumn, sortDirection);
    }

    public bool ValidateRoleNameToBeUniqueForRoleID(string roleName, long roleID)
    {
      Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
      // The name is unique only when the DAO reports zero matching roles for this name and roleID
      // within the current mandator.
      int count = roleDAO.LoadRoleCountWithSameNameForMandator(roleName, roleID, mandator);

      return (count == 0);
    }

    public Role CopyRole(Role _roleToCopy, IList _rightsToCopy)
    {
      Role newRole = new Role();
      // The copy takes the source boRoleId plus "_2", so "ADMIN" becomes "ADMIN_2", and copying
      // that copy gives "ADMIN_2_2".
      newRole.boRoleId = _roleToCopy.boRoleId + "_2" ;
      newRole.description = _roleToCopy.description;
      newRole.descriptions = _roleToCopy.descriptions;
      newRole.isCustomerRole = _roleToCopy.isCustomerRole;
      newRole.mandator = _roleToCopy.mandator;
      newRole.rights = _roleToCopy.rights;
      newRole.startpage = _roleToCopy.startpage;
      newRole.users = _roleToCopy.users;

      // Saving through SaveRole stamps lastChangeDate and stores _rightsToCopy as the new role's
      // assigned rights.
      SaveRole(newRole, _rightsToCopy);

      return newRole;
    }
  }
}
