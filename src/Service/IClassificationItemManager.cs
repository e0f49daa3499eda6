/*
 * Declares classification item access: loading by id, by classification or by a type string,
 * reading a description per locale, saving an item with its description, deleting, and a sorted,
 * locale-aware search returned as a DataTable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	/// <summary>
	/// Extends IDescriptionManager, so implementers must also provide that interface's members.
	/// </summary>
	public interface IClassificationItemManager : IDescriptionManager {
		ClassificationItem GetClassificationItemById(
			long _id
			);

		IList GetClassificationItemsByClassification(
			Classification _classification
			);

		Description GetClassificationItemDescription(
			ClassificationItem _classificationItem,
			Locale _locale
			);

		void DeleteClassificationItem(
			ClassificationItem _classificationItem
			);

		DataTable SearchClassificationItemsWithDescriptionByClassification(
			Classification _classification,
			Locale _locale,
			string _sortColumn,
			string _sortOrder
			);

		void SaveClassificationItemWithDescription(
			ClassificationItem _classificationItem,
			Description _description
			);

		/// <summary>
		/// Only this lookup returns a typed List; the others use untyped IList.
		/// </summary>
		List<ClassificationItem> GetClassificationItemsByClassificationType(string _classificationType);
	}
}
