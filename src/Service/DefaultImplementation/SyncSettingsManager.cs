/*
 * Issues synchronization settings for new clients, each with a fresh GUID, the fixed increment of
 * -10000 and a seed one below the lowest seed stored, and loads or saves existing settings through
 * the DAO.
 */
using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class SyncSettingsManager : ISyncSettingsManager
    {
        private readonly Object _lock = new object();

        public const int ClientIncrement = -10000;

        private ISyncSettingsDAO _syncSettingsDAO;
        public ISyncSettingsDAO SyncSettingsDAO
        {
            get { return _syncSettingsDAO; }
            set { _syncSettingsDAO = value; }
        }

        [Transaction(IsolationLevel.Serializable)]
        public SyncSettings CreateSettings()
        {
            var syncSettings = new SyncSettings();
            syncSettings.ClientId = Guid.NewGuid();
            syncSettings.Increment = ClientIncrement;
            int seed;

            // The lock and the serializable transaction keep two creations from reading the same
            // minimum and handing out one seed twice; the lock covers only this instance.
            lock (_lock)
            {
                seed = _syncSettingsDAO.GetMinSeed() - 1;
                // A minimum of -5 gives seed -6; a minimum of -9999 gives -10000, which equals
                // ClientIncrement and is refused.
                if (seed <= ClientIncrement)
                {
                    throw new InvalidOperationException("The minimum seed value has been reached. Cannot create more SyncSettings.");
                }
                syncSettings.Seed = seed;
                _syncSettingsDAO.Save(syncSettings);
            }

            return syncSettings;
        }

        public SyncSettings LoadById(Int64 id)
        {
            try
            {
                // A missing row arrives from the DAO as EmptyResultDataAccessException and is
                // returned as null; the client-id lookup below does the same.
                return _syncSettingsDAO.LoadById(id);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                return null;
            }
        }

        public SyncSettings LoadByClientId(Guid clientId)
        {
            try
            {
                return _syncSettingsDAO.LoadByClientId(clientId);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                return null;
            }
        }

        public void Save(SyncSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            _syncSettingsDAO.Save(settings);
        }
    }
}
