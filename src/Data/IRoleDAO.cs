using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Role´s Object Query Process.
	/// </summary>
	public interface IRoleDAO {

		/// <summary>
		/// searchs for roles by given filters.
		/// </summary>
		/// <param name="_boRoleId">name of the filterd role.</param>
		/// <param name="_mandatorId">tbmandatorid of the mandator</param>
		/// <param name="_sortColumn">criteria for sorting.</param>
		/// <param name="_sortDirection">sort order.</param>
		/// <returns>dataset with all roles in database (even inactive and deleted ones).</returns>
		DataSet SearchRoles(string _boRoleId, long _mandatorId, string _sortColumn, string _sortDirection);

		/// <summary>
		/// Loads the specified role.
		/// </summary>
		/// <param name="_id">Id of the role.</param>
		/// <returns>loaded role.</returns>
		Role LoadById(long _id);

		/// <summary>
		/// saves new or altered role.
		/// </summary>
		/// <param name="_role">the role.</param>
		void SaveOrUpdate(Role _role);


		/// <summary>
		/// returns a list of all roles for a mandator that hae not been deleted.
		/// </summary>
		/// <param name="_mandatorId">the mandator.</param>
		/// <returns>list of roles.</returns>
		IList GetAllRoles(long _mandatorId);

		/// <summary>
		/// deletes the role.
		/// </summary>
		/// <param name="_role">the role.</param>
		void Delete(Role _role);

		/// <summary>
		/// Loads the number of roles with same unique identifier for the given mandator.
		/// </summary>
		/// <param name="_roleName">Name of the _role.</param>
		/// <param name="_roleID">The _role ID.</param>
		/// <param name="_mandator">The _mandator.</param>
		/// <returns></returns>
		int LoadRoleCountWithSameNameForMandator(string _roleName, long _roleID, Mandator _mandator);
	}
}
