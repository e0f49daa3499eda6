/*
 * Declares knowledge base attachment lookup, save and delete; lookup is keyed by the owning
 * article together with a string BO id.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IKnowledgeBaseAttachmentManager
    {
        KnowledgeBaseAttachment GetKnowledgeBaseAttachmentByKnowledgeBaseArticleAndBOId(KnowledgeBaseArticle _knowledgeBaseArticle, string _boAttachmentId);
        void SaveKnowledgeBaseAttachment(KnowledgeBaseAttachment _knowledgeBaseAttachment);
        void DeleteKnowledgeBaseAttachment(KnowledgeBaseAttachment _knowledgeBaseAttachment);
    }
}
