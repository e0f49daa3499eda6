/*
 * Reads and writes attachment rows of tbAttachment. Lookups by primary id go through LoadById and
 * lookups by business id go through LoadSingle, so every lookup throws
 * EmptyResultDataAccessException when nothing matches, and the SQL lookups also throw
 * IncorrectResultSizeDataAccessException when several rows match. The header listing returns a
 * DataTable rather than objects. Deleting an Attachment goes through the persistence template,
 * while deleting by id runs a plain DELETE.
 */
using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class AttachmentDAO : AbstractDAO, IAttachmentDAO
    {
        public Attachment GetAttachmentById(long _itemId)
        {
            return LoadById<Attachment>(_itemId);
        }

        public Attachment GetAttachmentByBoId(string _boAttachmentId)
        {
            // The business id is not narrowed to a header here, so the same boAttachmentId under
            // two headers makes this throw IncorrectResultSizeDataAccessException.
            return LoadSingle<Attachment>("SELECT * FROM tbAttachment WHERE boAttachmentId = @p0", _boAttachmentId);
        }

        public Attachment GetAttachmentByHeaderIdBoId(long _attachmentHeaderId, string _boAttachmentId)
        {
            return LoadSingle<Attachment>("SELECT * FROM tbAttachment WHERE tbAttachmentHeader_ID = @p0 AND boAttachmentId = @p1", _attachmentHeaderId, _boAttachmentId);
        }

        /// <summary>
        /// The attachment of the id whose header belongs to a configuration item.
        /// </summary>
        public Attachment GetConfigurationItemAttachmentByBoId(string _boAttachmentId)
        {
            // The correlated EXISTS keeps only attachments whose header some tbConfigurationItem
            // row refers to; attachments of any other header with the same business id are
            // ignored.
            return LoadSingle<Attachment>("SELECT a.* FROM tbAttachment a WHERE a.boAttachmentId = @p0 AND EXISTS "
                                          + "(SELECT 1 FROM tbConfigurationItem ci WHERE ci.tbAttachmentHeader_ID = a.tbAttachmentHeader_ID)", _boAttachmentId);
        }

        /// <summary>
        /// The columns of tbAttachment but the content, sorted by the sort string (a column name,
        /// optionally followed by ASC or DESC; dateCreated if it is none).
        /// </summary>
        public DataTable LoadAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, bool _includePrivate, string _sort)
        {
            // The ORDER BY from CaseQueryFilter.OrderBy is appended after the subquery q, so it
            // sorts over the listed columns only. When _includePrivate is false, rows with
            // isPrivate true are dropped.
            return Query("SELECT * FROM (SELECT tbAttachment_ID, tbAttachmentHeader_ID, boAttachmentId, dateCreated, title, filename, size, contentType, isPrivate, isInFileSystem, tbUser_ID "
                         + "FROM tbAttachment WHERE tbAttachmentHeader_ID = @p0" + (_includePrivate ? string.Empty : " AND isPrivate = false") + ") q"
                         + CaseQueryFilter.OrderBy(_sort, null, "dateCreated"), _attachmentHeaderId);
        }

        public void SaveAttachment(Attachment _attachment)
        {
            SaveObject(_attachment);
        }

        public void Delete(Attachment _attachment)
        {
            DeleteObject(_attachment);
        }

        public void Delete(long _attachmentID)
        {
            // Unlike Delete(Attachment), this runs SQL directly; an id without a row deletes
            // nothing and throws nothing.
            Execute("DELETE FROM tbAttachment WHERE tbAttachment_ID = @p0", _attachmentID);
        }
    }
}
