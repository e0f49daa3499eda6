/*
 * Declares the data-access contract for knowledge base articles: single articles are loaded, saved
 * and deleted as entities, a filtered search returns raw DataTable rows, and bulk changes are
 * keyed by category or case.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for KnowledgeBaseArticle Object Query
	/// </summary>
	public interface IKnowledgeBaseArticleDAO {
		KnowledgeBaseArticle LoadById(long _id);

		/// <summary>
		/// The search takes both the active category and a caller-built list of the current and
		/// subcategory IDs, along with locale, mandator, sort and visibility options.
		/// </summary>
		DataTable SearchKnowledgeBaseArticles(string _searchExpression, int _status, string _discriminator, SupportCategory _activeSupportCategory, IList _currentAndSubCategoryIDList, ConfigurationItem _activeConfigurationItem, bool _showPrivate, bool _showAllCategories, Locale _locale, string _sortColumn, string _sortOrder, Mandator _mandator, int _selectTop);

		void Save(KnowledgeBaseArticle _knowledgeBaseArticle);

		void Delete(KnowledgeBaseArticle _knowledgeBaseArticle);

		int LoadCategoryKbaCount(SupportCategory _category);

		void UpdateKnowledgeBaseArticleCategory(SupportCategory _sourceCategory, SupportCategory _targetCategory);

		void CloseKnowledgeBaseArticlesOfCase(CalsaVel.Domain.Case _case);
	}
}
