/*
 * Returns an article's history entries joined with their users as a DataTable ordered by creation
 * date, leaving both the query and the ordering to the injected DAO. The class is internal, so
 * only code in this assembly can create it directly.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	internal class KnowledgeBaseArticleHistoryEntryAndUserListManager : IKnowledgeBaseArticleHistoryEntryAndUserListManager
	{
		#region Private Members
		private IKnowledgeBaseArticleHistoryEntryAndUserListDAO knowledgeBaseArticleHistoryEntryAndUserListDAO = null;
		#endregion Private Members

		#region Public Setters

		public IKnowledgeBaseArticleHistoryEntryAndUserListDAO KnowledgeBaseArticleHistoryEntryAndUserListDAO { set { knowledgeBaseArticleHistoryEntryAndUserListDAO = value; } }
		#endregion Public Setters

		#region IKnowledgeBaseArticleHistoryEntryAndUserListManager Members
		#region Public Methods

		public DataTable GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(KnowledgeBaseArticle _kba)
		{
			// The DAO field starts null and must be set through the setter before this call.
			return knowledgeBaseArticleHistoryEntryAndUserListDAO.LoadKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(_kba);
		}
		#endregion Public Methods
		#endregion IKnowledgeBaseArticleHistoryEntryAndUserListManager Members
	}
}
