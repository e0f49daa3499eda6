namespace CalsaVel.Data
{
    /// <summary>
    /// Writes the relation between case attachments and the messages they came with; the read side
    /// is ICaseAttachmentDAO.LoadCaseAttachmentsByMessage.
    /// </summary>
    public interface ICaseAttachmentAndMessageRelationDAO
    {
        void CreateCaseAttachmentAndMessageRelation(Domain.CaseAttachment _caseAttachment, Domain.Message _message);
        void RemoveRelationsOfCaseAttachment(Domain.CaseAttachment _caseAttachment);
    }
}
