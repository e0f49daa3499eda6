/*
 * Maps a country row of tbCountry, keyed by tbCountry_ID, onto three string properties that the
 * attribute scan reports. Each backing field starts as an empty string, so an unset property reads
 * back empty rather than null.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass( "tbCountry", "tbCountry_ID" )]
    public class Country : Persistent
    {
        private string _boCountryId = string.Empty;
        private string _description = string.Empty;
        private string _isoCode = string.Empty;

        #region Constructor

        public Country() {}

        #endregion
        #region Properties

        /// <summary>
        /// The attribute argument becomes PersistentName, and getPersistenPropertyAttributes
        /// records this property's own name and type next to it.
        /// </summary>
        [PersistentProperty( "boCountryId" )]
        public string boCountryId
        {
            get { return _boCountryId; }
            set { _boCountryId = value; }
        }

        [PersistentProperty( "description" )]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        [PersistentProperty( "isoCode" )]
        public string isoCode
        {
            get { return _isoCode; }
            set { _isoCode = value; }
        }

        #endregion
    }
}
