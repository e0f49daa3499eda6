/*
 * Persisted item mapped to tbClassificationItem that stores a string identifier, empty until set,
 * and a foreign-key link through column tbClassification_ID to a Classification.
 */
using System;
using CalsaVel.Core;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbClassificationItem", "tbClassificationItem_ID")]
    public class ClassificationItem : Persistent
    {
        private Classification classification;
        private string boClassificationItemId = string.Empty;

        public ClassificationItem() {}

        [PersistentProperty("boClassificationItemId")]
        public string BoClassificationItemId
        {
            get { return boClassificationItemId; }
            set { boClassificationItemId = value; }
        }
        /// <summary>
        /// Virtual like the other link properties; it stays null until assigned.
        /// </summary>
        [PersistentProperty("tbClassification_ID", Type = PersistentProperty.FK)]
        public virtual Classification Classification
        {
            get { return classification; }
            set { classification = value; }
        }
    }
}
