using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data {
	/// <summary>
	/// Data access for service call items.
	/// </summary>
	public interface IServiceCallItemDAO {
		/// <summary>
		/// Loads one item by its database id.
		/// </summary>
		ServiceCallItem LoadById(long _id);



		/// <summary>
		/// A _topNumber above zero limits the rows; the item type string filters which items go
		/// into the report.
		/// </summary>
		DataTable LoadServiceReportData(ServiceCall _call, string _serviceCallItemType, string _sortColumn, string _sortOrder, int _topNumber);

		/// <summary>
		/// Stores a new or changed service call item.
		/// </summary>
		void Save(ServiceCallItem _callItem);

		/// <summary>
		/// deletes a service call item by id (used for deletion of installed base documents)
		/// </summary>
		/// <param name="_id"></param>
		void DeleteServiceCallItem(long _id);
		/// <summary>
		/// Removes every item of the service call.
		/// </summary>
		void DeleteServiceCallItemsByServiceCall(ServiceCall _call);
	}
}
