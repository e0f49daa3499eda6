/*
 * Reads and saves the rows of tbSyncSettings by id or by client Guid, and reports the lowest seed
 * stored.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class SyncSettingsDAO : AbstractDAO, ISyncSettingsDAO
    {
        public SyncSettings LoadById(long _id)
        {
            return LoadById<SyncSettings>(_id);
        }

        public SyncSettings LoadByClientId(Guid _clientId)
        {
            return LoadSingle<SyncSettings>("SELECT * FROM tbSyncSettings WHERE clientId = @p0", _clientId);
        }

        public IList LoadAll()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The lowest seed given out so far, 0 while there is none.
        /// </summary>
        public int GetMinSeed()
        {
            // COALESCE turns the NULL that MIN gives over an empty table into 0, so
            // Convert.ToInt32 never sees DBNull.
            return Convert.ToInt32(Scalar("SELECT COALESCE(MIN(seed), 0) FROM tbSyncSettings"));
        }

        public void Insert(SyncSettings _settings)
        {
            throw new NotSupportedException();
        }

        public void Save(SyncSettings _settings)
        {
            SaveObject(_settings);
        }
    }
}
