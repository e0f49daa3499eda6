/*
 * Loads, saves, searches and bulk-updates knowledge base articles in tbKnowledgeBaseArticle. The
 * search builds its WHERE clause with a CaseQueryFilter, adding one condition per given criterion
 * and binding each value as a parameter. It returns a DataTable with category, configuration item
 * and user names joined in. The other methods each run one statement: a count per category, moving
 * all articles from one category to another, and closing the articles of a case.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class KnowledgeBaseArticleDAO : AbstractDAO, IKnowledgeBaseArticleDAO
    {
        public KnowledgeBaseArticle LoadById(long _id)
        {
            return LoadById<KnowledgeBaseArticle>(_id);
        }

        /// <summary>
        /// The articles of the mandator whose title, keywords, problem or solution contain the
        /// search expression. A status of KnowledgeBaseArticleStatus.Unknown, an empty discriminator
        /// and a null configuration item do not limit; the categories limit unless all are to be
        /// shown (the category list, else the active category). Private articles only when asked
        /// for. The locale does not limit.
        /// </summary>
        public DataTable SearchKnowledgeBaseArticles(string _searchExpression, int _status, string _discriminator, SupportCategory _activeSupportCategory,
                                                     IList _currentAndSubCategoryIDList, ConfigurationItem _activeConfigurationItem, bool _showPrivate, bool _showAllCategories,
                                                     Locale _locale, string _sortColumn, string _sortOrder, Mandator _mandator, int _selectTop)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            if (!string.IsNullOrEmpty(_searchExpression))
            {
                // The expression is trimmed and wrapped in percent signs, so "  printer " becomes
                // %printer%. This single parameter serves all four case-insensitive comparisons.
                string pattern = filter.P("%" + _searchExpression.Trim() + "%");
                filter.Add("(k.title ILIKE " + pattern + " OR k.keywords ILIKE " + pattern + " OR k.problem ILIKE " + pattern + " OR k.solution ILIKE " + pattern + ")");
            }
            if (_status != KnowledgeBaseArticleStatus.Unknown) filter.Add("k.status = " + filter.P(_status));
            if (!string.IsNullOrEmpty(_discriminator)) filter.Add("k.discriminator = " + filter.P(_discriminator));
            // When categories are limited, the ID list takes precedence. The active category
            // counts only when the list is null, and when both are null no category condition is
            // added.
            if (!_showAllCategories)
            {
                if (_currentAndSubCategoryIDList != null) filter.Add("k.tbSupportCategory_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_currentAndSubCategoryIDList)) + ")");
                else if (_activeSupportCategory != null) filter.Add("k.tbSupportCategory_ID = " + filter.P(_activeSupportCategory));
            }
            if (_activeConfigurationItem != null) filter.Add("k.tbConfigurationItem_ID = " + filter.P(_activeConfigurationItem));
            if (!_showPrivate) filter.Add("k.isPrivate = false");
            // A null mandator searches across all mandators.
            if (_mandator != null) filter.Add("k.tbMandator_ID = " + filter.P(_mandator));
            // The LEFT JOINs keep articles that have no category, configuration item or user, with
            // NULL in the joined name columns.
            string sql = "SELECT k.tbKnowledgeBaseArticle_ID, k.boKnowledgeBaseArticleId, k.discriminator, k.title, k.keywords, k.isPrivate, k.status, k.problem, k.solution,"
                         + " k.dateCreated, k.dateSolved, k.tbSupportCategory_ID, sc.boSupportCategoryId, k.tbConfigurationItem_ID, ci.name AS configurationItemName,"
                         + " k.tbSupportCase_ID, k.tbUser_ID, u.loginName, u.firstName, u.lastName, k.tbMandator_ID"
                         + " FROM tbKnowledgeBaseArticle k LEFT JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = k.tbSupportCategory_ID"
                         + " LEFT JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = k.tbConfigurationItem_ID LEFT JOIN tbUser u ON u.tbUser_ID = k.tbUser_ID" + filter.Where;
            // _selectTop goes to Sorted together with the requested sort, with dateCreated as the
            // default column.
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", _selectTop), filter.Values);
        }

        public void Save(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            SaveObject(_knowledgeBaseArticle);
        }

        public void Delete(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            DeleteObject(_knowledgeBaseArticle);
        }

        public int LoadCategoryKbaCount(SupportCategory _category)
        {
            // Counts every article of the category, whatever its status or privacy.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbKnowledgeBaseArticle WHERE tbSupportCategory_ID = @p0", _category));
        }

        public void UpdateKnowledgeBaseArticleCategory(SupportCategory _sourceCategory, SupportCategory _targetCategory)
        {
            // The source fills @p0 and the target fills @p1, so the arguments bind by placeholder
            // name and not by their order in the SQL text. Every article of the source category
            // moves, whatever its status.
            Execute("UPDATE tbKnowledgeBaseArticle SET tbSupportCategory_ID = @p1 WHERE tbSupportCategory_ID = @p0", _sourceCategory, _targetCategory);
        }

        /// <summary>
        /// Sets the articles made from the case to closed (status 4, solved now), except those
        /// already closed or deleted.
        /// </summary>
        public void CloseKnowledgeBaseArticlesOfCase(Case _case)
        {
            // @p1 is both the new status and one of the excluded statuses, so articles that are
            // already closed keep their earlier dateSolved. The solved time is taken in UTC.
            Execute("UPDATE tbKnowledgeBaseArticle SET status = @p1, dateSolved = @p2 WHERE tbSupportCase_ID = @p0 AND status <> @p1 AND status <> @p3",
                    _case, KnowledgeBaseArticleStatus.Closed, DateTime.UtcNow, KnowledgeBaseArticleStatus.Deleted);
        }
    }
}
