using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for HistoryEntries of KnowledgeBaseArticles
	/// </summary>
	public interface IKnowledgeBaseArticleHistoryEntryDAO {
		/// <summary>
		/// Stores one history entry for a knowledge base article.
		/// </summary>
		void Save(KnowledgeBaseArticleHistoryEntry _knowledgeBaseArticleHistoryEntry);
		/// <summary>
		/// Removes the whole history of an article; call it before deleting the article itself.
		/// </summary>
		void DeleteAllHistoryEntriesOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle);
	}
}
