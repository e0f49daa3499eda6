/*
 * Manages links between a case and a knowledge-base article; each call takes the same pair and
 * either counts, deletes or inserts a link.
 */
namespace CalsaVel.Data
{
    public interface ICaseAndKnowledgeBaseArticleRelationDAO
    {
   
        int GetNumberOfExistingRelations(Domain.Case _case, Domain.KnowledgeBaseArticle _knowledgeBaseArticle);

        void DeleteCaseAndKnowledgeBaseArticleRelation(Domain.Case _case, Domain.KnowledgeBaseArticle _knowledgeBaseArticle);

        void InsertCaseAndKnowledgeBaseArticleRelation(Domain.Case _case, Domain.KnowledgeBaseArticle _knowledgeBaseArticle);
    }
}
