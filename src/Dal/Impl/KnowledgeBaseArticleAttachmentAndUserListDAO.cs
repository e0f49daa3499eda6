/*
 * Lists the attachments of a knowledge base article for display as a DataTable, joined to the
 * names of each attachment's user.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseArticleAttachmentAndUserListDAO : AbstractDAO, IKnowledgeBaseArticleAttachmentAndUserListDAO
    {
        /// <summary>
        /// The attachments without their content, with the names of their users; private ones only
        /// when asked for.
        /// </summary>
        public DataTable LoadKnowledgeBaseArticleAttachmentAndUserList(KnowledgeBaseArticle _kba, bool _showPrivate, string _sortColumn, string _sortOrder)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The private flag is bound as a parameter. True makes the OR hold for every row,
            // while false keeps only rows whose isPrivate is false.
            filter.Add("a.tbKnowledgeBaseArticle_ID = " + filter.P(_kba)).Add("(" + filter.P(_showPrivate) + " OR a.isPrivate = false)");
            // The LEFT JOIN keeps attachments whose user row is missing, with NULL names.
            string sql = "SELECT a.tbKnowledgeBaseAttachment_ID, a.boAttachmentId, a.title, a.filename, a.size, a.contentType, a.dateCreated, a.isPrivate, a.isInFileSystem,"
                         + " a.tbKnowledgeBaseArticle_ID, a.tbUser_ID, u.loginName, u.firstName, u.lastName FROM tbKnowledgeBaseAttachment a LEFT JOIN tbUser u ON u.tbUser_ID = a.tbUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }
    }
}
