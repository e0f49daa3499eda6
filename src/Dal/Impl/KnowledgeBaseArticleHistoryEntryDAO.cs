using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseArticleHistoryEntryDAO : AbstractDAO, IKnowledgeBaseArticleHistoryEntryDAO
    {
        public void Save(KnowledgeBaseArticleHistoryEntry _knowledgeBaseArticleHistoryEntry)
        {
            SaveObject(_knowledgeBaseArticleHistoryEntry);
        }

        public void DeleteAllHistoryEntriesOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            Execute("DELETE FROM tbKnowledgeBaseArticleHistoryEntry WHERE tbKnowledgeBaseArticle_ID = @p0", _knowledgeBaseArticle);
        }
    }
}
