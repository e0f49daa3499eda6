/*
 * Loads an article's attachments with their users as a DataTable, sorted by the given column and
 * order, by delegating to the injected DAO.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	public class KnowledgeBaseArticleAttachmentAndUserListManager : IKnowledgeBaseArticleAttachmentAndUserListManager
	{
		#region Private Members
		private IKnowledgeBaseArticleAttachmentAndUserListDAO knowledgeBaseArticleAttachmentAndUserListDAO = null;
		private IUserContextManager userContextManager;
		#endregion Private Members

		#region Public Setters

		public IKnowledgeBaseArticleAttachmentAndUserListDAO KnowledgeBaseArticleAttachmentAndUserListDAO { set { knowledgeBaseArticleAttachmentAndUserListDAO = value; } }
		public IUserContextManager UserContextManager { set { userContextManager = value; } }

		#endregion Public Setters

		#region IKnowledgeBaseArticleAttachmentAndUserListManager Members
		#region Public Methods

		public DataTable GetKnowledgeBaseArticleAttachmentAndUserList(KnowledgeBaseArticle _kba, string _sortColumn, string _sortOrder)
		{
			// The current principal's KBA.Attachment.Display.Private role decides whether private
			// attachments may be shown. Only the resulting boolean is passed on and the DAO
			// applies it, so the user context manager must be set before this call.
			return knowledgeBaseArticleAttachmentAndUserListDAO.LoadKnowledgeBaseArticleAttachmentAndUserList(_kba, this.userContextManager.CurrentPrincipal.IsInRole("KBA.Attachment.Display.Private"), _sortColumn, _sortOrder);
		}
		#endregion Public Methods
		#endregion IKnowledgeBaseArticleAttachmentAndUserListManager Members
	}
}
