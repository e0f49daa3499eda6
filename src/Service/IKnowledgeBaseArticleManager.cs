/*
 * Declares the knowledge base article service: lookup by id, a filtered and sorted search
 * returning a DataTable, creation from a support case, saving, deleting, status changes given as
 * an int, and closing the articles of a given case.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;


namespace CalsaVel.Service
{
  
    /// <summary>
    /// Interface for knowledgebase article manager.
    /// </summary>
    public interface IKnowledgeBaseArticleManager
    {
        KnowledgeBaseArticle GetKnowledgeBaseArticleById(long _id);
        
        /// <summary>
        /// Filters arrive as separate arguments; the category is passed both as the active
        /// SupportCategory and as an untyped IList of current and sub-category IDs, and sorting as
        /// column and order strings.
        /// </summary>
        DataTable SearchKnowledgeBaseArticles(string _searchExpression, int _status, string _discriminator, SupportCategory _activeSupportCategory, IList _currentAndSubCategoryIDList, ConfigurationItem _activeConfigurationItem, bool _showPrivate, bool _showAllCategories, Locale _locale, string _sortColumn, string _sortOrder, Mandator _mandator);

        KnowledgeBaseArticle CreateAndSaveKbaFromSupportCase(Case _case);
        void SaveKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle);

        void DeleteKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle);

        void ChangeKnowledgeBaseArticleStatus(KnowledgeBaseArticle _knowledgeBaseArticle, int _status);
        void CloseKnowledgeBaseArticlesOfCase(Case _case);
    }
}
