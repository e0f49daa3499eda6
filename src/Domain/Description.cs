/*
 * Persisted record pairing a description text with a Locale and a Mandator. Each property just
 * stores and returns its field, with no checks.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbDescription", "tbDescription_ID")]
    public class Description : Persistent
    {
        #region Properties
        [PersistentProperty("boDescriptionId")]
        public string boDescriptionId
        {
            set { _boDescriptionId = value; }
            get { return _boDescriptionId; }
        }
        [PersistentProperty("description")]
        public string description
        {
            set { _description = value; }
            get { return _description; }
        }
        #endregion
        #region Association properties
        /// <summary>
        /// Foreign key tbLocale_ID. The field has no initializer, so it is null until set, and the
        /// same holds for mandator below.
        /// </summary>
        [PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
        virtual public Locale locale
        {
            set { _locale = value; }
            get { return _locale; }
        }
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        virtual public Mandator mandator
        {
            set { _mandator = value; }
            get { return _mandator; }
        }
        #endregion
        #region Member variables
        /// <summary>
        /// Text fields start empty rather than null, so string operations on a new Description do
        /// not meet null.
        /// </summary>
        private string _boDescriptionId = string.Empty;
        private string _description = string.Empty;
        private Locale _locale;
        private Mandator _mandator;
        #endregion
    }
}
