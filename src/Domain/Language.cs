/*
 * Maps a language row of tbLanguage, keyed by tbLanguage_ID, with a business id and an ISO code.
 * Both backing fields start as empty strings, so unset values read back empty, not null.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbLanguage", "tbLanguage_ID" )]
    public class Language : Persistent
    {
        private string _boLanguageId = string.Empty;

        private string _isoCode = string.Empty;

        #region Constructor

        public Language()
        {
        }

        #endregion

        #region Properties

        [PersistentProperty("boLanguageId")]
        public string boLanguageId
        {
            get { return _boLanguageId; }
            set { _boLanguageId = value; }
        }

        [PersistentProperty("isoCode")]
        public string isoCode
        {
            get { return _isoCode; }
            set { _isoCode = value; }
        }

        #endregion
    }
}
