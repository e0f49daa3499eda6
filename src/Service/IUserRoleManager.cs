using System.Collections.Generic;
using CalsaVel.Domain;
using System.Collections;

namespace CalsaVel.Service
{
    /// <summary>
    /// An interface which contains all methods for handling user roles.
    /// </summary>
    public interface IUserRoleManager
    {
        /// <summary>
        /// This method checks if an user possesses a given right.
        /// </summary>
        /// <param name="_user">The user which can possess the right.</param>
        /// <param name="_boRightId">The id of the right to check.</param>
        bool DoesUserPossessesRight(User _user, string _boRightId);

        /// <summary>
        /// Gets the available assigned user roles over all mandators.
        /// </summary>
        /// <param name="_user">The user.</param>
        System.Collections.IList GetAssignedUserRolesOverAllMandators(User _user);
        
        /// <summary>
        /// Gets the available user roles.
        /// </summary>
        /// <param name="_user">The user.</param>
        /// <param name="_assignedUserRoles">The assigned user roles.</param>
        IList GetAvailableUserRoles(User _user, IList _assignedUserRoles);
        /// <summary>
        /// Gets the assigned user roles.
        /// </summary>
        /// <param name="_user">The user.</param>
        IList GetAssignedUserRoles(User _user);
        /// <summary>
        /// Updates the assigned user roles.
        /// </summary>
        /// <param name="_user">The user.</param>
        /// <param name="_assignedUserRoleIDs">The assigned user role Ds.</param>
        void UpdateAssignedUserRoles(User _user, IList _assignedUserRoleIDs);
        /// <summary>
        /// Assign role to a user.
        /// </summary>
        /// <param name="_user">The user.</param>
        /// <param name="_roleId">The role id.</param>
        void AssignRoleToUser(User _user, long _roleId);
		/// <summary>
		/// Deletes the assign role to user.
		/// </summary>
		/// <param name="_user">The user.</param>
		/// <param name="_roleId">The role id.</param>
        void DeleteAssignRoleToUser(User _user, long _roleId);
    }    
}
