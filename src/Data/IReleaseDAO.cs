using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Data
{
	/// <summary>
	/// Data access for releases.
	/// </summary>
	public interface IReleaseDAO
	{
		/// <summary>
		/// Loads one release by its database id.
		/// </summary>
		Release LoadById(long _id);

		/// <summary>
		/// Stores a new or changed release.
		/// </summary>
		void Save(Release _release);

		/// <summary>
		/// GetAllReleases Methode, it returns all releases by parameter
		/// </summary>
		/// <param name="_includeDeleted"> include releases with Deleted state</param>
		/// <returns></returns>
		IList GetAllReleases(bool _includeDeleted);

		/// <summary>
		/// Returns the releases that have the given status code.
		/// </summary>
		DataTable GetReleasesByStatus(int _status);

		/// <summary>
		/// Search the releases with SearchParameters
		/// </summary>
		/// <param name="_searchParameters">Parameters</param>
		/// <returns>Searhcresults</returns>
		DataTable Search(ReleaseSearchParameters _searchParameters);
	}
}
