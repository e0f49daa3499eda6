using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Mandator Object Query
	/// </summary>
	public interface IMandatorDAO {
		Mandator LoadMandatorById(long _id);

		/// <summary>
		/// Returns the ids of every mandator the user belongs to, as int even though the user id is
		/// long.
		/// </summary>
		List<int> LoadAllMandatorIdsOfUserId(long _userId);

		/// <summary>
		/// Looks a mandator up by its business-object id rather than its database id.
		/// </summary>
		Mandator LoadMandatorByBoId(string _boId);

		IList LoadAllMandators();

		void Save(Mandator _mandator);
	}
}
