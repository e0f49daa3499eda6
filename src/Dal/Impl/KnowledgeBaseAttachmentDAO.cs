using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseAttachmentDAO : AbstractDAO, IKnowledgeBaseAttachmentDAO
    {
        public void Save(KnowledgeBaseAttachment _knowledgeBaseAttachment)
        {
            SaveObject(_knowledgeBaseAttachment);
        }

        public KnowledgeBaseAttachment LoadByKnowledgeBaseArticleAndBOId(KnowledgeBaseArticle _knowledgeBaseArticle, string _boAttachmentId)
        {
            return LoadSingle<KnowledgeBaseAttachment>("SELECT * FROM tbKnowledgeBaseAttachment WHERE tbKnowledgeBaseArticle_ID = @p0 AND boAttachmentId = @p1", _knowledgeBaseArticle, _boAttachmentId);
        }

        public void Delete(KnowledgeBaseAttachment _kbaAttachment)
        {
            DeleteObject(_kbaAttachment);
        }

        public void DeleteAllAttachmentsOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            Execute("DELETE FROM tbKnowledgeBaseAttachment WHERE tbKnowledgeBaseArticle_ID = @p0", _knowledgeBaseArticle);
        }
    }
}
