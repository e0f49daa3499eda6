using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
	/// <summary>
	/// Holds generated documents until they are turned into attachments or removed after expiring.
	/// </summary>
	public interface IWordDocumentCacheManager
	{
        /// <summary>
        /// Loads one cached document by id.
        /// </summary>
        WordDocumentCache GetCachedWordDocumentById(long _id);
        /// <summary>
        /// Stores a generated document in the cache.
        /// </summary>
        void SaveDocument(WordDocumentCache _wordDocumentCache);
        /// <summary>
        /// Turns a cached document into an attachment of the given business object on behalf of the
        /// user; the result tells whether that succeeded.
        /// </summary>
        bool ActivateAttachment(long _id, string _ownerClass, long _businessObjectId, User _currentUser);

        /// <summary>
        /// Deletes all documents, which are older than the given lifetime.
        /// </summary>
        /// <param name="_lifetime">time in milliseconds.</param>
        void DeleteCachedDocuments(long _lifetime);
    }
}
