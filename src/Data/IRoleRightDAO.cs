using System.Collections;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for the role rights mapping table made available.
	/// </summary>
	public interface IRoleRightDAO {

		/// <summary>
		/// loads the rights of the role.
		/// </summary>
		/// <param name="_tbRoleID">The Id of the role.</param>
		/// <returns>a list of the ids of all rights assigned to given role</returns>
		IList LoadRoleRights(long _tbRoleID);

		/// <summary>
		/// loads the rights of all roles excluding the given rights.
		/// </summary>
		/// <param name="_rightsToExclude">The Id´s of the rights that should be excluded.</param>
		/// <returns>list if ids of all rights from all roles that are not part of the given rights</returns>
		IList LoadRoleRights(IList _rightsToExclude);

		/// <summary>
		/// deletes all mappings between a role and ist rights.
		/// </summary>
		/// <param name="_tbRoleID">the Id of the role.</param>
		void DeleteRightsOfRole(long _tbRoleID);

		/// <summary>
		/// saves a mapping between a role and a right.
		/// </summary>
		/// <param name="_tbRoleID">the Id of the role.</param>
		/// <param name="_tbRightIDs">The IDs of the rights.</param>
		void SaveRightsOfRole(long _tbRoleID, IList _tbRightIDs);
	}
}
