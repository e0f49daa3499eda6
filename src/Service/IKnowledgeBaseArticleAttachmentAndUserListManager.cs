/*
 * Single query returning a DataTable of a KnowledgeBaseArticle's attachments with user data,
 * sorted by the given column and order.
 */
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IKnowledgeBaseArticleAttachmentAndUserListManager.
    /// </summary>
    public interface IKnowledgeBaseArticleAttachmentAndUserListManager
    {
        DataTable GetKnowledgeBaseArticleAttachmentAndUserList(KnowledgeBaseArticle _kba, string _sortColumn,
                                                               string _sortOrder);
    }
}
