/*
 * Counts, adds and removes the links between a case and a knowledge base article, binding each
 * domain object as its id.
 */
using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAndKnowledgeBaseArticleRelationDAO : AbstractDAO, ICaseAndKnowledgeBaseArticleRelationDAO
    {
        public int GetNumberOfExistingRelations(Case _case, KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            // Counts the pair in this one direction, and Convert.ToInt32 turns the database's
            // count into an int. Since the insert below does no check, a caller can test for 0
            // before inserting.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbCaseAndKnowledgeBaseArticleRelation WHERE tbSupportCase_ID = @p0 AND tbKnowledgeBaseArticle_ID = @p1", _case, _knowledgeBaseArticle));
        }

        public void DeleteCaseAndKnowledgeBaseArticleRelation(Case _case, KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            Execute("DELETE FROM tbCaseAndKnowledgeBaseArticleRelation WHERE tbSupportCase_ID = @p0 AND tbKnowledgeBaseArticle_ID = @p1", _case, _knowledgeBaseArticle);
        }

        public void InsertCaseAndKnowledgeBaseArticleRelation(Case _case, KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            Execute("INSERT INTO tbCaseAndKnowledgeBaseArticleRelation (tbSupportCase_ID, tbKnowledgeBaseArticle_ID) VALUES (@p0, @p1)", _case, _knowledgeBaseArticle);
        }
    }
}
