/*
 * Declares data access for attachments: single-attachment lookups by numeric id, by string id, or
 * by a header id plus string id, a DataTable listing for one header, then save and delete.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for Attachment.
    /// </summary>
    public interface IAttachmentDAO
    {
        Domain.Attachment GetAttachmentById(long _itemId);
        Domain.Attachment GetAttachmentByBoId(String _boAttachmentId);
        Domain.Attachment GetAttachmentByHeaderIdBoId(long _attachmentHeaderId, String _boAttachmentId);
        Domain.Attachment GetConfigurationItemAttachmentByBoId(String _boAttachmentId);

        DataTable LoadAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, bool _includePrivate, String _sort);

        void SaveAttachment(Domain.Attachment _attachment);

        void Delete(Domain.Attachment _attachment);

        /// <summary>
        /// This overload needs only the numeric id, so no loaded Attachment object is required.
        /// </summary>
        void Delete(long _attachmentID);
    }
}
