/*
 * Removes every link between a knowledge base article and support cases in
 * tbCaseAndKnowledgeBaseArticleRelation, and leaves the article and the cases themselves in place.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseArticleAndSupportCaseDAO : AbstractDAO, IKnowledgeBaseArticleAndSupportCaseDAO
    {
        public void DeleteSupportCaseRelationOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArtice)
        {
            Execute("DELETE FROM tbCaseAndKnowledgeBaseArticleRelation WHERE tbKnowledgeBaseArticle_ID = @p0", _knowledgeBaseArtice);
        }
    }
}
