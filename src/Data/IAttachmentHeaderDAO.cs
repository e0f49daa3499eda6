/*
 * Loads an attachment header by its numeric id and saves one.
 */
namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for AttachmentHeader.
    /// </summary>
    public interface IAttachmentHeaderDAO
    {
        Domain.AttachmentHeader Load(long _attachmentHeaderId);

        void Save(Domain.AttachmentHeader _attachmentHeader);
    }
}
