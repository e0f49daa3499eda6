/*
 * Links one Language and one Country into a locale row of tbLocale. Both links are foreign-key
 * properties (Type FK) stored through the tbLanguage_ID and tbCountry_ID columns, and they stay
 * null until assigned.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass( "tbLocale", "tbLocale_ID" )]
    public class Locale : Persistent
    {
        /// <summary>
        /// A const field, not a property, so the attribute scan, which reads only public instance
        /// properties, never treats it as persisted.
        /// </summary>
        public const string SessionLocale = "CurrentSentraSessionLocale";
        private string _boLocaleId = string.Empty;
        private Language _language;
        private Country _country;
        #region Properties

        [PersistentProperty( "boLocaleId" )]
        public string boLocaleId
        {
            get { return _boLocaleId; }
            set { _boLocaleId = value; }
        }
        /// <summary>
        /// Type = FK marks this as a foreign-key property instead of the attribute's default FIELD
        /// (0); the column named is the referenced row's key.
        /// </summary>
        [PersistentProperty("tbLanguage_ID", Type = PersistentProperty.FK)]
        public virtual Language language
        {
            get { return _language; }
            set
            {
                _language = value;
            }
        }

        [PersistentProperty("tbCountry_ID", Type = PersistentProperty.FK)]
        public virtual Country country
        {
            get { return _country; }
            set
            {
                _country = value;
            }
        }
        #endregion
    }
}
