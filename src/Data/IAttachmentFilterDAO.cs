/*
 * Declares loading, saving and listing attachment filters, with lookup either by numeric id or by
 * a file extension string.
 */
using System;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for AttachmentFilter.
    /// </summary>
    public interface IAttachmentFilterDAO
    {
        Domain.AttachmentFilter Load(long _attachmentFilterId);
        Domain.AttachmentFilter LoadByExtension(String _extension);

        void Save(Domain.AttachmentFilter _attachmentFilter);

        System.Collections.IList loadAttachmentFilters();
    }
}
