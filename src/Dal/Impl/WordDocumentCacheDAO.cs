/*
 * Keeps cached Word documents in tbWordDocumentCache through the AbstractDAO helpers. Single
 * documents are loaded, saved and deleted as objects, while old ones are removed by creation date
 * in one SQL DELETE.
 */
using System;
using CalsaVel.Data.Persistence;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class WordDocumentCacheDAO : AbstractDAO, IWordDocumentCacheDAO
    {
        public WordDocumentCache LoadCachedDocumentById(long _id)
        {
            return LoadById<WordDocumentCache>(_id);
        }

        public void SaveDocument(WordDocumentCache _wordDocumentCache)
        {
            SaveObject(_wordDocumentCache);
        }

        public void DeleteDocument(WordDocumentCache _wordDocumentCache)
        {
            DeleteObject(_wordDocumentCache);
        }

        /// <summary>
        /// Deletes the documents created before the time.
        /// </summary>
        public void DeleteCachedDocuments(DateTime _deleteTime)
        {
            // The comparison is strict, so a document created exactly at _deleteTime is kept.
            Execute("DELETE FROM tbWordDocumentCache WHERE dateCreated < @p0", _deleteTime);
        }
    }
}
