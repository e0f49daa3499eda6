/*
 * Entity for table tbAttachmentHeader with no fields of its own; Attachment refers to it by
 * foreign key.
 */
using System;
using System.Web;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbAttachmentHeader", "tbAttachmentHeader_ID")]
    public class AttachmentHeader : Persistent
    {
        public AttachmentHeader() {}
    }
}
