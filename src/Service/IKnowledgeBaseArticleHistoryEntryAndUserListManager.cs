/*
 * Declares a single lookup that takes a knowledge base article and hands back its rows as a
 * DataTable.
 */
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IKnowledgeBaseArticleHistoryEntryAndUserListManager
    {
        DataTable GetKnowledgeBaseArticleHistoryEntryAndUserListAndOrderByDateCreated(KnowledgeBaseArticle _kba);
    }
}
