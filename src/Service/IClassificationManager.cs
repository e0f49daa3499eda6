/*
 * Declares classification lookup, listing, saving and deletion, and AllowSaving, which returns a
 * yes/no answer for a classification.
 */
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface IClassificationManager {
		Classification GetClassificationById(
			long _id
			);

		IList GetAllClassifications(
			Classification _classification
			);

		/// <summary>
		/// The richer overload adds a classification argument, sort column, sort order and a flag
		/// for including generic entries to the plain type-string lookup.
		/// </summary>
		IList GetClassificationsByType(
			Classification _classification,
			string _classificationType,
			string _sortColumn,
			string _sortOrder,
			bool _includeGeneric
			);

		IList GetClassificationsByType(
			string _classificationType
			);

		void SaveClassification(
			Classification _classification
			);

		void DeleteClassification(
			Classification _classification
			);

		bool AllowSaving(
			Classification _classification
			);
	}
}
