/*
 * Declares one query returning the problems and knowledge base articles of a case as a DataTable.
 */
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IProblemAndKnowledgeBaseArticleListManager
    {
        DataTable GetProblemAndKnowledgeBaseArticleListByCase(Case _case);
    }
}
