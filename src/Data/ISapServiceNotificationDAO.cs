using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Case-Services Object Query Process.
	/// </summary>
	public interface ISapServiceNotificationDAO {
		/// <summary>
		/// Loads one service notification by its database id.
		/// </summary>
		SapServiceNotification LoadSapServiceNotificationById(long _id);

		/// <summary>
		/// Loads one service notification by its business-object id.
		/// </summary>
		SapServiceNotification LoadSapServiceNotificationByBoId(string _boId);

		void SaveSapServiceNotification(SapServiceNotification _sapServiceNotification);

		/// <summary>
		/// Returns the service notifications of the case as a table.
		/// </summary>
		DataTable LoadSapServiceNotificationsByCaseId(long _caseId);
	}
}
