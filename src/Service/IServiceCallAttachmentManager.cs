/*
 * Declares building Attachment objects from case attachments, either from a CaseAttachment with an
 * AttachmentHeader or from an attachment id and a service call, and listing a service call's case
 * attachments.
 */
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IServiceCallAttachmentManager
    {
        Attachment CreateAttachmentFromCaseAttachment(CaseAttachment _caseAttachment, AttachmentHeader _header);

        Attachment CreateAttachmentFromCaseAttachment(long _attachmentId, ServiceCall _serviceCall);

        IList<CaseAttachment> GetCaseAttachmentByServiceCall(ServiceCall _call);
    }
}
