using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ProblemAndKnowledgeBaseArticleDAO : AbstractDAO, IProblemAndKnowledgeBaseArticleDAO
    {
        /// <summary>
        /// In one list (type "Problem" or "KBA"): the problems linked to the case or on one of the
        /// configuration items, and the articles linked to the case or made from it or on one of
        /// the configuration items; deleted problems and articles left out.
        /// </summary>
        public DataTable LoadProblemAndKnowledgeBaseArticleListByCase(Case _case, IList _cis)
        {
            return Query("SELECT 'Problem' AS type, p.tbSupportCase_ID AS id, p.boSupportCaseId AS boId, p.discriminator, p.problemTitle AS title, p.caseStatus AS status, p.dateCreated"
                         + " FROM tbSupportCase p WHERE p.discriminator = 'P' AND p.caseStatus <> 5 AND p.tbSupportCase_ID <> @p0 AND (EXISTS (SELECT 1 FROM tbSupportCaseRelation r"
                         + " WHERE (r.tbSupportCase_ID = p.tbSupportCase_ID AND r.tbRelatedSupportCase_ID = @p0) OR (r.tbRelatedSupportCase_ID = p.tbSupportCase_ID AND r.tbSupportCase_ID = @p0))"
                         + " OR EXISTS (SELECT 1 FROM tbSupportCaseConfigurationItem x WHERE x.tbSupportCase_ID = p.tbSupportCase_ID AND x.tbConfigurationItem_ID = ANY(@p1)))"
                         + " UNION ALL SELECT 'KBA', k.tbKnowledgeBaseArticle_ID, k.boKnowledgeBaseArticleId, k.discriminator, k.title, k.status, k.dateCreated"
                         + " FROM tbKnowledgeBaseArticle k WHERE k.status <> @p2 AND (k.tbSupportCase_ID = @p0 OR k.tbConfigurationItem_ID = ANY(@p1)"
                         + " OR EXISTS (SELECT 1 FROM tbCaseAndKnowledgeBaseArticleRelation r WHERE r.tbKnowledgeBaseArticle_ID = k.tbKnowledgeBaseArticle_ID AND r.tbSupportCase_ID = @p0))"
                         + " ORDER BY type DESC, dateCreated DESC", _case, CaseQueryFilter.Ids(_cis), KnowledgeBaseArticleStatus.Deleted);
        }
    }
}
