/*
 * Manages which roles a user holds and delegates storage to userRoleDAO. Users whose discriminator
 * is "C" are flagged as customer users in every role lookup, and mandator-scoped calls take the
 * mandator from the current user's role.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class UserRoleManager : IUserRoleManager
    {

		#region injected
		private IUserRoleDAO userRoleDAO;
    	public IUserRoleDAO UserRoleDAO 
    	{
    		set {userRoleDAO = value;}
    	}
    	
    	private IUserContextManager userContextManager;
    	public IUserContextManager UserContextManager 
    	{
    		set {userContextManager = value;}
    	}
    	#endregion
    	    	
    	#region Public Methods

    	/// <summary>
    	/// The DAO gets the already assigned roles, the current mandator's id and the customer
    	/// flag; _user only supplies that flag.
    	/// </summary>
    	public IList GetAvailableUserRoles(User _user, IList _assignedUserRoles)
    	{
            User currentUser = userContextManager.CurrentUser;
    		bool customerUser = _user.discriminator.Equals("C");

            IList availableUserRoles = userRoleDAO.LoadUserRoles(_assignedUserRoles, currentUser.currentRole.mandator.Id, customerUser);
            
    		return availableUserRoles;
    	}

    	/// <summary>
    	/// An unsaved user gets an empty list without a DAO call; a persisted user gets roles from
    	/// all mandators.
    	/// </summary>
    	public IList GetAssignedUserRolesOverAllMandators(User _user)
    	{
			IList userRoles = new ArrayList();

			if (_user.isPersistent())
			{
				bool customerUser = _user.discriminator.Equals("C");

                userRoles = userRoleDAO.LoadUserRoles(_user, customerUser);
			}

			return userRoles;
		}
        
    	/// <summary>
    	/// Like GetAssignedUserRolesOverAllMandators, but limited to the current user's mandator.
    	/// </summary>
    	public IList GetAssignedUserRoles(User _user)
    	{
    		IList userRoles = new ArrayList();
    		
    		if(_user.isPersistent())
    		{
                User currentUser = userContextManager.CurrentUser;
    			bool customerUser = _user.discriminator.Equals("C");
    			
    			userRoles = userRoleDAO.LoadUserRoles(_user, currentUser.currentRole.mandator.Id, customerUser);
    		}
    		
    		return userRoles;
    	}
        
    	/// <summary>
    	/// For a persisted user, the assignments in the current mandator are deleted first, so the
    	/// saved list replaces them. For an unsaved user the given ids are only added.
    	/// </summary>
    	public void UpdateAssignedUserRoles(User _user, IList _assignedUserRoleIDs)
    	{
    		if(_user.isPersistent())
    		{
				// With no logged-in user the update stops before any assignment is changed.
				Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

    			userRoleDAO.DeleteAssignedRolesOfUser(_user.Id, mandator.Id);
    		}
            
			userRoleDAO.SaveAssignedRolesOfUser(_user.Id, _assignedUserRoleIDs);
		}
 
    	public bool DoesUserPossessesRight(User _user, string _boRightId)
    	{
    		return userRoleDAO.DoesUserPossessesRight(_user, _boRightId);
    	}

		public void AssignRoleToUser(User _user, long _roleId)
		{
		    userRoleDAO.SaveAssignedRoleOfUser(_user.Id, _roleId);
		}

		public void DeleteAssignRoleToUser(User _user, long _roleId)
		{			
			userRoleDAO.DeleteAssignRoleToUser(_user.Id, _roleId);
		}
		#endregion
    }
}
