/*
 * Declares persistence for knowledge base article attachments, which are looked up by article plus
 * string BO id and deleted either singly or for a whole article.
 */
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of method for KnowledgeBaseAttachments
	/// </summary>
	public interface IKnowledgeBaseAttachmentDAO
	{
		void Save(KnowledgeBaseAttachment _knowledgeBaseAttachment);
		KnowledgeBaseAttachment LoadByKnowledgeBaseArticleAndBOId(KnowledgeBaseArticle _knowledgeBaseArticle, string _boAttachmentId);
		void Delete(KnowledgeBaseAttachment _kbaAttachment);
		void DeleteAllAttachmentsOfKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle);
	}
}
