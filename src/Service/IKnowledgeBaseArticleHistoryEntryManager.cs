/*
 * Declares how knowledge base history entries are saved and recorded on article creation, status
 * changes and attachment deletion; each create method takes the affected article or attachment,
 * not a prebuilt entry.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IKnowledgeBaseArticleHistoryEntryManager
    {
        void SaveKnowledgeBaseArticleHistoryEntry(KnowledgeBaseArticleHistoryEntry _knowledgeBaseArticleHistoryEntry);
        void CreateHistoryEntryOnKnowledgeBaseArticleCreated(KnowledgeBaseArticle _knowlesgeBaseArticle);
        void CreateHistoryEntryOnStatusChanged(KnowledgeBaseArticle _knowlesgeBaseArticle);
        void CreateHistoryEntryOnKnowledgeBaseAttachmentDeleted(KnowledgeBaseAttachment _knowledgeBaseAttachment);

    }
}
