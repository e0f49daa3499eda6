using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for SupportCaseConfigurationItem.
	/// </summary>
	public interface ISupportCaseConfigurationItemDAO {
		/// <summary>
		/// Loads one record by its id.
		/// </summary>
		SupportCaseConfigurationItem GetById(long _id);

		/// <summary>
		/// Stores a link between a support case and a configuration item.
		/// </summary>
		void Save(SupportCaseConfigurationItem _supportCaseConfigurationItem);

		/// <summary>
		/// Deletes every link in the list in one call.
		/// </summary>
		void DeleteSupportCaseConfigurationItems(IList _supportCaseConfigurationItems);

		/// <summary>
		/// Loads all support case configuration items of a Ci
		/// </summary>
		/// <param name="_ci">ConfigurationItem</param>
		/// <returns>list of support case configuration items</returns>
		IList LoadAllSupportCaseConfigurationItemsOfCi(ConfigurationItem _ci);

		/// <summary>
		/// Loads all support case configuration items of a case
		/// </summary>
		/// <param name="_caseId">Id of Case</param>
		/// <returns>list of support case configuration items</returns>
		IList LoadAllSupportCaseConfigurationItemsOfCase(long _caseId);
	}
}
