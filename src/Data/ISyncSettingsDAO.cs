using CalsaVel.Domain;

using System;
using System.Collections.Generic;

namespace CalsaVel.Data {
	/// <summary>
	/// Data access for SyncSettings rows, addressed either by database ID or by client Guid.
	/// </summary>
	public interface ISyncSettingsDAO {

		/// <summary>
		/// Load a sync settings object by the unique ID
		/// </summary>
		/// <param name="_id">unique object ID</param>
		/// <returns>SyncSettings</returns>
		SyncSettings LoadById(long _id);

        /// <summary>
        /// Looks up settings by the client's Guid rather than by the numeric database ID.
        /// </summary>
        SyncSettings LoadByClientId(Guid _clientId);

		/// <summary>
		/// Load a collection of all sync settings objects
		/// </summary>
		/// <returns>IList</returns>
		System.Collections.IList LoadAll();

		/// <summary>
		/// Returns the lowest (seed/identity) ID that is present in the sync settings table - the lowest ID is used to seed the data context 
		/// </summary>
		/// <returns>int</returns>
		int GetMinSeed();

		/// <summary>
		/// Inserts a SyncSettings object into the database and updates it
		/// </summary>
		/// <param name="_settings">SyncSettings object</param>
		/// <returns>void</returns>
		void Insert(SyncSettings _settings);

		/// <summary>
		/// Updates a SyncSettings object in the database
		/// </summary>
		/// <param name="_settings">SyncSettings object</param>
		/// <returns>void</returns>
		void Save(SyncSettings _settings);
	}
}
