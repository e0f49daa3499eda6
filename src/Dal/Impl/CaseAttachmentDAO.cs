/*
 * Loads, saves and deletes the attachments of cases in tbCaseAttachment, as single objects or as
 * lists ordered by creation date.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAttachmentDAO : AbstractDAO, ICaseAttachmentDAO
    {
        public CaseAttachment LoadByCaseAndBOId(Case _case, string _boAttachmentId)
        {
            // The match is limited to the case, so the same business id in two cases is allowed.
            // It throws when no row or several rows match.
            return LoadSingle<CaseAttachment>("SELECT * FROM tbCaseAttachment WHERE tbSupportCase_ID = @p0 AND boAttachmentId = @p1", _case, _boAttachmentId);
        }

        public CaseAttachment LoadById(long _id)
        {
            return LoadById<CaseAttachment>(_id);
        }

        public void Save(CaseAttachment _caseAttachment)
        {
            SaveObject(_caseAttachment);
        }

        public void Delete(CaseAttachment _caseAttachment)
        {
            DeleteObject(_caseAttachment);
        }

        public IList LoadCaseAttachmentsByCase(Case _case)
        {
            // The Case is bound as its id, and the list is ordered oldest first.
            return LoadCollection<CaseAttachment>("SELECT * FROM tbCaseAttachment WHERE tbSupportCase_ID = @p0 ORDER BY dateCreated", _case);
        }

        public IList LoadCaseAttachmentsByMessage(Message _message)
        {
            // Only attachments that have a link row to the message in tbCaseAttachmentAndMessage
            // are returned.
            return LoadCollection<CaseAttachment>("SELECT a.* FROM tbCaseAttachment a JOIN tbCaseAttachmentAndMessage r ON r.tbCaseAttachment_ID = a.tbCaseAttachment_ID"
                                                  + " WHERE r.tbMessage_ID = @p0 ORDER BY a.dateCreated", _message);
        }
    }
}
