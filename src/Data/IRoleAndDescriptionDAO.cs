using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for RoleAndDescription made available.
	/// </summary>
	public interface IRoleAndDescriptionDAO {

		/// <summary>
		/// Deletes the mappings between descriptions and role.
		/// </summary>
		/// <param name="_role">DName of the role.</param>
		void DeleteDescriptionsOfRole(Role _role);
	}
}
