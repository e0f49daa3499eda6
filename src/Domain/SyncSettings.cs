/*
 * Persists a client's synchronisation settings in tbSyncSettings: a Guid client id together with
 * an integer seed and increment.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbSyncSettings", "tbSyncSettings_ID")]
    public class SyncSettings : Persistent
    {
        private Guid _clientId;
        /// <summary>
        /// Seed and increment start at zero until assigned, and this class neither validates nor
        /// uses them.
        /// </summary>
        private int _seed;
        private int _increment;

        [PersistentProperty("clientId")]
        public Guid ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        [PersistentProperty("seed")]
        public int Seed
        {
            get { return _seed; }
            set { _seed = value; }
        }

        [PersistentProperty("increment")]
        public int Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }
    }
}
