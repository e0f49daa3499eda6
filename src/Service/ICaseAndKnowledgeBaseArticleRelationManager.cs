using CalsaVel.Support;
using CalsaVel.Domain;


namespace CalsaVel.Service
{
    /// <summary>
    /// Interface ICaseAndKnowledgeBaseArticleRelationManager
    /// </summary>
    public interface ICaseAndKnowledgeBaseArticleRelationManager
    {

        /// <summary>
        /// Deletes the case and knowledge base article relation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_knowledgeBaseArticle">The _knowledge base article.</param>
        void DeleteCaseAndKnowledgeBaseArticleRelation (CalsaVel.Domain.Case _case, CalsaVel.Domain.KnowledgeBaseArticle _knowledgeBaseArticle);

        /// <summary>
        /// Adds the case and knowledge base article relation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_knowledgeBaseArticle">The _knowledge base article.</param>
        void AddCaseAndKnowledgeBaseArticleRelation (CalsaVel.Domain.Case _case, CalsaVel.Domain.KnowledgeBaseArticle _knowledgeBaseArticle);

        

    }
}
