using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access to insert/update/delete a UserRole-Relation object from storages
	/// </summary>
	public interface IUserRoleDAO
	{
		/// <summary>
		/// Checks if user possesses a certain right with one of his roles
		/// </summary>
		/// <param name="_user">User</param>
		/// <param name="_boRightId">Right ID</param> 
		/// <returns>Does user possesses right?</returns>
		/// <see cref="CalsaVel.Data.IUserDAO.FindUsersByRight"/>
		/// <see cref="CalsaVel.Data.IUserDAO.LoadUsersByRight"/>
		/// <see cref="CalsaVel.Data.IUserDAO.LoadUsersIdListByRight"/>
		bool DoesUserPossessesRight(User _user, string _boRightId);

		/// <summary>
		/// Loads all user roles for a user
		/// </summary>
		/// <param name="_user">User</param>
		/// <param name="_onlyCustomerRoles">true: displays only roles with customer profile</param>
		IList LoadUserRoles(User _user, bool _onlyCustomerRoles);

        /// <summary>
        /// Loads user roles with a given parameter generic filter 
        /// </summary>
        /// <param name="_user">User</param>
        /// <param name="_tbMandator_ID">Mandator.ID</param>
        /// <param name="_onlyCustomerRoles">true: displays only roles with customer profile</param>
        IList LoadUserRoles(User _user, long _tbMandator_ID, bool _onlyCustomerRoles);

        /// <summary>
        /// Loads user roles with a given parameter generic filter 
        /// </summary>
        /// <param name="_rolesToExclude">IList</param>
        /// <param name="_tbMandator_ID">Mandator.ID</param>
        /// <param name="_onlyCustomerRoles">true:displays only roles with customer profile</param>
        IList LoadUserRoles(IList _rolesToExclude, long _tbMandator_ID, bool _onlyCustomerRoles);

        /// <summary>
        /// Deletes all UserRole objects for the given user wich have the same tbMandatorID as the given parameter
        /// </summary>
        /// <param name="_tbUserID">long</param>
        /// <param name="_tbMandator_ID">long</param>
        void DeleteAssignedRolesOfUser(long _tbUserID, long _tbMandator_ID);

        /// <summary>
        /// Saves the UserRole n:m assignment between the provided User and each of the Roles passed as RoleIDs
        /// All others are deleted before the operation
        /// </summary>
        /// <param name="_tbUserID">long</param>
        /// <param name="_substituteRoleIDs">IList</param>
        void SaveAssignedRolesOfUser(long _tbUserID, IList _substituteRoleIDs);

        /// <summary>
        /// Deletes all UserRole assignment connected to the provided Role
        /// </summary>
        void DeleteUserAssignmentOfRole(Role _role);

        /// <summary>
        /// Saves the UserRole between a User with ID userId and a Role with ID roleId
        /// </summary>
        void SaveAssignedRoleOfUser(long _userId, long _roleId);
		
        /// <summary>
        /// Deletes a user Role-Relation object connected to a user with ID userId, and a role with ID roleId
        /// </summary>
        void DeleteAssignRoleToUser(long _userId, long _roleId);
	}
}
