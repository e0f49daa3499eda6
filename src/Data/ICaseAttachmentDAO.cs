/*
 * Declares access to case attachments: lookup by a case plus string id or by numeric id, save,
 * delete, and untyped lists for one case or for one message.
 */
using System;
using System.Collections.Generic;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseAttachment.
    /// </summary>
    public interface ICaseAttachmentDAO
    {
        Domain.CaseAttachment LoadByCaseAndBOId(Domain.Case _case, String _boAttachmentId);
        
        Domain.CaseAttachment LoadById(long _id);

        void Save(Domain.CaseAttachment _caseAttachment);

        void Delete(Domain.CaseAttachment _caseAttachment);

        System.Collections.IList LoadCaseAttachmentsByCase(Domain.Case _case);

        System.Collections.IList LoadCaseAttachmentsByMessage(Domain.Message _message);
    }
}
