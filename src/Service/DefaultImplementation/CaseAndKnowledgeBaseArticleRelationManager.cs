/*
 * Links a case to a knowledge base article and removes that link, forwarding both operations to
 * the DAO injected through the write-only property, which must be set before any call. Adding
 * first counts the existing links for the pair, so this method inserts a given pair at most once.
 */
using CalsaVel.Domain;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of CaseAndKnowledgeBaseArticleRelationManager.
    /// </summary>
    public class CaseAndKnowledgeBaseArticleRelationManager : ICaseAndKnowledgeBaseArticleRelationManager
    {
        private ICaseAndKnowledgeBaseArticleRelationDAO caseAndKnowledgeBaseArticleRelationDAO;

        public ICaseAndKnowledgeBaseArticleRelationDAO CaseAndKnowledgeBaseArticleRelationDAO
        {
            set { caseAndKnowledgeBaseArticleRelationDAO = value; }
        }

        public void DeleteCaseAndKnowledgeBaseArticleRelation(Case _case, KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            caseAndKnowledgeBaseArticleRelationDAO.DeleteCaseAndKnowledgeBaseArticleRelation(_case, _knowledgeBaseArticle);
        }

        public void AddCaseAndKnowledgeBaseArticleRelation(Case _case, KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            // Any count above zero means the link already exists, and the add then does nothing.
            if(caseAndKnowledgeBaseArticleRelationDAO.GetNumberOfExistingRelations(_case, _knowledgeBaseArticle) == 0)
            {
                caseAndKnowledgeBaseArticleRelationDAO.InsertCaseAndKnowledgeBaseArticleRelation(_case, _knowledgeBaseArticle);
            }
        }
    }
}
