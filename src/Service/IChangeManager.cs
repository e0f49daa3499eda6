/*
 * Declares searching, loading and saving changes. Searches return DataTables, built either from a
 * parameter object or from a date range with sort column, sort order and a display-preparation
 * flag.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service {
	public interface IChangeManager {
		DataTable SearchChanges(
			ChangeSearchParams _changeSearchParams
			);

		Change GetChangeById(
			long _id
			);

		Change GetChangeByTaskId(
			long _taskId
			);

		void SaveChange(
			Change _change
			);

		DataTable SearchChangesData(
			DateTime _startDate,
			DateTime _endDate,
			string _sortColumn,
			string _sortOrder,
			bool _prepareForDisplay);

		IList GetChangesByRelease(
			long _releaseId
			);
	}
}
