/*
 * Loads and saves attachment filters of tbAttachmentFilter, by id, by extension or all of them.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class AttachmentFilterDAO : AbstractDAO, IAttachmentFilterDAO
    {
        public AttachmentFilter Load(long _attachmentFilterId)
        {
            return LoadById<AttachmentFilter>(_attachmentFilterId);
        }

        public AttachmentFilter LoadByExtension(string _extension)
        {
            // The extension is compared with =, so it must match the stored text exactly. No
            // filter throws EmptyResultDataAccessException and several throw
            // IncorrectResultSizeDataAccessException.
            return LoadSingle<AttachmentFilter>("SELECT * FROM tbAttachmentFilter WHERE extension = @p0", _extension);
        }

        public void Save(AttachmentFilter _attachmentFilter)
        {
            SaveObject(_attachmentFilter);
        }

        /// <summary>
        /// The filters in the order they were stored, which decides between overlapping ones.
        /// </summary>
        public IList loadAttachmentFilters()
        {
            return LoadCollection<AttachmentFilter>("SELECT * FROM tbAttachmentFilter ORDER BY tbAttachmentFilter_ID");
        }
    }
}
