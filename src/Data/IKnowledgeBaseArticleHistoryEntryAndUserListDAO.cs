using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for HistoryEntries of KnowledgeBaseArticles
	/// </summary>
	public interface IKnowledgeBaseArticleHistoryEntryAndUserListDAO {
		/// <summary>
		/// Load KBA History List
		/// </summary>
		/// <param name="_kba">KBA which is source of history</param>
		/// <returns>DataTable of history</returns>
		DataTable LoadKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(KnowledgeBaseArticle _kba);
	}
}
