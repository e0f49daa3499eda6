/*
 * Concrete attachment entity mapped to table tbAttachment; it adds to the fields inherited from
 * AttachmentBase a virtual foreign-key link, column tbAttachmentHeader_ID, to an AttachmentHeader.
 */
using System;
using CalsaVel.Core;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbAttachment", "tbAttachment_ID")]
    public class Attachment : AttachmentBase
    {
        private AttachmentHeader attachmentHeader;

        public Attachment() { }

        [PersistentProperty("tbAttachmentHeader_ID", Type = PersistentProperty.FK)]
        public virtual AttachmentHeader AttachmentHeader
        {
            get { return attachmentHeader; }
            set { attachmentHeader = value; }
        }
    }
}
