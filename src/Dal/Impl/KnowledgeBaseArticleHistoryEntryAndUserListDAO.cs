/*
 * Reads the history of a knowledge base article for display with one DataTable query. The query
 * runs over tbKnowledgeBaseArticleHistoryEntry, joined twice to tbUser for the acting user and the
 * substitute user.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseArticleHistoryEntryAndUserListDAO : AbstractDAO, IKnowledgeBaseArticleHistoryEntryAndUserListDAO
    {
        /// <summary>
        /// The entries without their content, with the names of their user and substitute user.
        /// </summary>
        public DataTable LoadKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(KnowledgeBaseArticle _kba)
        {
            // Rows come oldest first, and the entry id orders entries with the same dateCreated.
            // The LEFT JOINs keep entries whose user or substitute is missing, with NULL names.
            return Query("SELECT h.tbKnowledgeBaseArticleHistoryEntry_ID, h.boKnowledgeBaseArticleHistoryEntryId, h.changeText, h.changeTextFallback, h.dateCreated, h.field,"
                         + " h.filename, h.size, h.contentType, h.tbKnowledgeBaseArticle_ID, h.tbUser_ID, u.loginName, u.firstName, u.lastName, h.tbSubstituteUser_ID,"
                         + " s.loginName AS substituteLoginName, s.firstName AS substituteFirstName, s.lastName AS substituteLastName"
                         + " FROM tbKnowledgeBaseArticleHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser s ON s.tbUser_ID = h.tbSubstituteUser_ID"
                         + " WHERE h.tbKnowledgeBaseArticle_ID = @p0 ORDER BY h.dateCreated, h.tbKnowledgeBaseArticleHistoryEntry_ID", _kba);
        }
    }
}
