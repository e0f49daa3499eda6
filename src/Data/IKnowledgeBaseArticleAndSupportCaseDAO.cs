using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Methods to handle the relations between cases and knowledgebasearticles.
	/// </summary>
	public interface IKnowledgeBaseArticleAndSupportCaseDAO
	{
        /// <summary>
        /// Provides a Mean to delete all SupportCaseRelations of a KBA
        /// </summary>
        /// <param name="_knowledgeBaseArtice"></param>
        void DeleteSupportCaseRelationOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArtice);
	}
}
