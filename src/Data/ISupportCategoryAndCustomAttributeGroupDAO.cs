using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// Manages the SupportCategoryAndCustomAttributeGroup mapping table.
	/// </summary>
	public interface ISupportCategoryAndCustomAttributeGroupDAO {

		/// <summary>
		/// Loads the active related custom attribute groups.
		/// </summary>
		/// <param name="_supportCategory">The support category.</param>
		/// <returns>a list of active custom attribute groups that are mapped to the given support category</returns>
		IList LoadRelatedCustomAttributeGroups(SupportCategory _supportCategory);

		/// <summary>
		/// Saves or updates the related custom attribute groups.
		/// </summary>
		/// <param name="_supportCategory">The support category.</param>
		/// <param name="_customAttributeGroups">group objects to map to support category</param>
		void SaveOrUpdateRelatedCustomAttributeGroups(SupportCategory _supportCategory, IList _customAttributeGroups);
	}
}
