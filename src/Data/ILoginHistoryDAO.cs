using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for LoginHistory entries
	/// </summary>
	public interface ILoginHistoryDAO {
		/// <summary>
		/// Stores a single login record; the interface offers no way to read or delete records.
		/// </summary>
		void SaveLoginHistory(LoginHistory _loginHistory);
	}
}
