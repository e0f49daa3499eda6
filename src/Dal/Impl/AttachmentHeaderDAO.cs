/*
 * Loads attachment headers by id, throwing EmptyResultDataAccessException when the id has no row,
 * and saves them through the persistence template.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class AttachmentHeaderDAO : AbstractDAO, IAttachmentHeaderDAO
    {
        public AttachmentHeader Load(long _attachmentHeaderId)
        {
            return LoadById<AttachmentHeader>(_attachmentHeaderId);
        }

        public void Save(AttachmentHeader _attachmentHeader)
        {
            SaveObject(_attachmentHeader);
        }
    }
}
