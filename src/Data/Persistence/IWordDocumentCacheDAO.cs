using System;

using CalsaVel.Domain;

namespace CalsaVel.Data.Persistence
{
	/// <summary>
    /// Provides CRUD operations on the WordDocumentCache Domain Object
	/// </summary>
	public interface IWordDocumentCacheDAO
	{

		/// <summary>
		/// loads cached word document
		/// </summary>
		WordDocumentCache LoadCachedDocumentById(long _id);

		/// <summary>
		/// saves cached word document to database
		/// </summary>
		void SaveDocument(WordDocumentCache _wordDocumentCache);

		/// <summary>
		/// deletes cached word document from database
		/// </summary>
		void DeleteDocument(WordDocumentCache _wordDocumentCache);

		/// <summary>
		/// Deletes cached word documents from database since given time
		/// </summary>
		void DeleteCachedDocuments(DateTime _deleteTime);
	}
}
