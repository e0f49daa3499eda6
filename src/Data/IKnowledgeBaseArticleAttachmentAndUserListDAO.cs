using System.Data;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides methods to handle the KnowLedgeBaseArticleAttachmentAndUserLists.
	/// </summary>
	public interface IKnowledgeBaseArticleAttachmentAndUserListDAO
	{
		/// <summary>
		/// Loads a KnowledgeBaseArticleAndUserList to handle the linked Users
		/// </summary>
		/// <param name="_kba"></param>
		/// <param name="_showPrivate"></param>
		/// <param name="_sortColumn"></param>
		/// <param name="_sortOrder"></param>
		/// <returns></returns>
		DataTable LoadKnowledgeBaseArticleAttachmentAndUserList(KnowledgeBaseArticle _kba, bool _showPrivate, string _sortColumn, string _sortOrder);
	}
}
