/*
 * Records which messages a case attachment belongs to, and drops all of an attachment's message
 * links.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAttachmentAndMessageRelationDAO : AbstractDAO, ICaseAttachmentAndMessageRelationDAO
    {
        public void CreateCaseAttachmentAndMessageRelation(CaseAttachment _caseAttachment, Message _message)
        {
            Execute("INSERT INTO tbCaseAttachmentAndMessage (tbCaseAttachment_ID, tbMessage_ID) VALUES (@p0, @p1)", _caseAttachment, _message);
        }

        public void RemoveRelationsOfCaseAttachment(CaseAttachment _caseAttachment)
        {
            // Deletes only link rows; the attachment and the messages stay.
            Execute("DELETE FROM tbCaseAttachmentAndMessage WHERE tbCaseAttachment_ID = @p0", _caseAttachment);
        }
    }
}
