using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for service level agreement history entries.
	/// </summary>
	public interface IServiceLevelAgreementHistoryEntryDAO {

		/// <summary>
		/// saves a SLA history entry.
		/// </summary>
		/// <param name="_slaHistoryEntry">SLA history entry.</param>
		void Save(ServiceLevelAgreementHistoryEntry _slaHistoryEntry);

		/// <summary>
		/// Loads the service level agreement history entries by service level agreement id
		/// </summary>
		/// <param name="_slaId">ID of service level agreement, history entries should be loaded from</param>
		/// <returns>data table with requested data</returns>
		DataTable LoadSlaHistoryEntriesBySlaId(long _slaId);
	}
}
