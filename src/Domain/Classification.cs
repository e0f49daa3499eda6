/*
 * Persistent entity for table tbClassification, keyed by column tbClassification_ID. The business
 * id and the classification type map to their own columns, the Mandator reference maps to the
 * foreign-key column tbMandator_ID, and the item list carries no mapping attribute.
 */
using System;
using System.Collections;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Summary description for Classification.
    /// </summary>
    [Serializable]
    [PersistentClass("tbClassification", "tbClassification_ID")]
    public class Classification : Persistent
    {
        /// <summary>
        /// Starts as an empty string, so the getter returns non-null text unless null is assigned.
        /// </summary>
        private string boClassificationId = string.Empty;
        private Mandator mandator;
        private ArrayList classificationItems;

        public Classification()
        {

        }

        [PersistentProperty("boClassificationId")]
        public string BoClassificationId
        {
            get { return boClassificationId; }
            set { boClassificationId = value; }
        }

        public ArrayList ClassificationItems
        {
            get { return classificationItems; }
            set { classificationItems = value; }
        }

        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator Mandator
        {
            get { return mandator; }
            set { mandator = value; }
        }

        [PersistentProperty("classificationType")]
        public string ClassificationType { get; set; }
    }
}
