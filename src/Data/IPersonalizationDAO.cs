/*
 * Declares storage of personalization data as byte arrays keyed by a string, scoped to a user,
 * role or mandator, or to a user combined with a role or mandator.
 */
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for personalization data of users, roles and mandators
	/// </summary>
	public interface IPersonalizationDAO {
		PersonalizationData LoadData(User _user, string _key);

		PersonalizationData LoadData(Role _role, string _key);

		PersonalizationData LoadData(Mandator _mandator, string _key);

		PersonalizationData LoadData(User _user, Role _role, string _key);

		PersonalizationData LoadData(User _user, Mandator _mandator, string _key);

		/// <summary>
		/// Saving has no mandator-only overload, although loading does.
		/// </summary>
		void SaveData(User _user, string _key, byte[] _data);

		void SaveData(Role _role, string _key, byte[] _data);

		void SaveData(User _user, Role _role, string _key, byte[] _data);

		void SaveData(User _user, Mandator _mandator, string _key, byte[] _data);

		/// <summary>
		/// Deletion takes user, role and mandator together in one signature rather than through
		/// per-scope overloads.
		/// </summary>
		void DeleteData(User _user, Role _role, Mandator _mandator, string _key);

		void DeleteAllData(User _user, Role _role, Mandator _mandator);

		void DeleteAllEntries(User _user, Role _role, Mandator _mandator);
	}
}
