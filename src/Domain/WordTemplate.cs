/*
 * Describes a template file row in tbWordTemplate: a business id, a description, a file name, an
 * owner class name and an owning Mandator. All string fields start empty. The Mandator starts null
 * and is persisted through the foreign-key column tbMandator_ID. The accessors only store and
 * return values.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable()]
    [PersistentClass("tbWordTemplate", "tbWordTemplate_ID")]
    public class WordTemplate : Persistent
    {
        #region attributes

        private string boWordTemplateId = string.Empty;
        private string description = string.Empty;
        private string fileName = string.Empty;
        /// <summary>
        /// The owner class is kept as a plain string; nothing here checks that it names an existing
        /// type.
        /// </summary>
        private string ownerClass = string.Empty;
        private Mandator mandator;

        #endregion attributes

        #region constructors

        public WordTemplate()
        {
        }

        #endregion constructors

        #region properties

        [PersistentProperty("boWordTemplateId")]
        public string BoWordTemplateID
        {
            get { return boWordTemplateId; }
            set { boWordTemplateId = value; }
        }

        [PersistentProperty("description")]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [PersistentProperty("fileName")]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [PersistentProperty("ownerClass")]
        public string OwnerClass
        {
            get { return ownerClass; }
            set { ownerClass = value; }
        }

        /// <summary>
        /// Virtual so a subclass can override the accessors; only the referenced Mandator object is
        /// held here, not a separate key value.
        /// </summary>
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator Mandator
        {
            get
            {
                return mandator;
            }
            set
            {
                mandator = value;
            }
        }

        #endregion properties
    }
}
