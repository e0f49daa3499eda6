/*
 * Persists a case's attachment as a subclass of AttachmentBase, adding a content id and a link to
 * its support case; the attributes carry the table, key and column names, and the IAttachment
 * constructor hands its argument straight to the base class.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbCaseAttachment", "tbCaseAttachment_ID")]
    public class CaseAttachment : AttachmentBase
    {
        /* ------------------- constructors -------------------- */
        public CaseAttachment()
        {
        }

        /// <summary>
        /// Any copying of the given attachment's data happens in AttachmentBase, not here.
        /// </summary>
        public CaseAttachment(IAttachment _attachment)
            : base(_attachment)
        {
        }

        /* ---------------- Persistence -------------------- */

        #region Peristence properties

        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("contentId")]
        public override string ContentId { get; set; }

        private Case _supportCase;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]

        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }
        #endregion Peristence properties
    }
}
