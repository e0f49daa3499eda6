/*
 * Persisted history line for a knowledge base article. It records the changed field, change texts,
 * a time and users, and it can carry a file's name, size, content type and bytes. The two string
 * constants are keys for creation and status-change entries. Each property stores and returns its
 * field unchanged, with no check that size matches content.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbKnowledgeBaseArticleHistoryEntry", "tbKnowledgeBaseArticleHistoryEntry_ID")]
    /// <summary>
    /// History entry for a knowledge base article.
    /// </summary>
    public class KnowledgeBaseArticleHistoryEntry : Persistent
    {

        #region Constants
        /// <summary>
        /// Both keys begin with KnowledgeBaseArticleHistoryEntry, and the status key adds
        /// .KBA.Status.Changed. A new kind needs its own distinct string so it is not mistaken for
        /// these.
        /// </summary>
        public const string HISTORY_KBA_CREATED = "KnowledgeBaseArticleHistoryEntry.Created";
        public const string HISTORY_KBA_STATUS_CHANGED = "KnowledgeBaseArticleHistoryEntry.KBA.Status.Changed";
        #endregion

        #region Properties

        [PersistentProperty("boKnowledgeBaseArticleHistoryEntryId")]
        public string boKnowledgeBaseArticleHistoryEntryId
        {
            set
            {
                _boKnowledgeBaseArticleHistoryEntryId = value;
            }
            get
            {
                return _boKnowledgeBaseArticleHistoryEntryId;
            }
        }

        [PersistentProperty("changeText")]
        public string changeText
        {
            set { _changeText = value; }
            get { return _changeText; }
        }

        /// <summary>
        /// Stored beside changeText; the changeText getter never falls back to this value.
        /// </summary>
        [PersistentProperty("changeTextFallback")]
        public string changeTextFallback
        {
            set { _changeTextFallback = value; }
            get { return _changeTextFallback; }
        }

        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            set { _dateCreated = value; }
            get { return _dateCreated; }
        }

        [PersistentProperty("field")]
        public string field
        {
            set { _field = value; }
            get { return _field; }
        }


        [PersistentProperty("filename")]
        public string filename
        {
            set { _filename = value; }
            get { return _filename; }
        }

        /// <summary>
        /// Independent of content. A new entry has size 0 and a zero-length array, but setting one
        /// does not update the other.
        /// </summary>
        [PersistentProperty("size")]
        public int size
        {
            set { _size = value; }
            get { return _size; }
        }

        [PersistentProperty("contentType")]
        public string contentType
        {
            set { _contentType = value; }
            get { return _contentType; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy. Changes a caller makes to the returned
        /// bytes therefore show in the entry.
        /// </summary>
        [PersistentProperty("content")]
        public byte[] content
        {
            set { _content = value; }
            get { return _content; }
        }
        #endregion

        #region Associations
        [PersistentProperty("tbKnowledgeBaseArticle_ID", Type = PersistentProperty.FK)]
        virtual public KnowledgeBaseArticle knowledgeBaseArticle
        {
            set { _knowledgeBaseArticle = value; }
            get { return _knowledgeBaseArticle; }
        }
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        virtual public User user
        {
            set { _user = value; }
            get { return _user; }
        }
        [PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
        virtual public User substituteUser
        {
            set { _substituteUser = value; }
            get { return _substituteUser; }
        }
        #endregion
        #region Member variables

        private string _boKnowledgeBaseArticleHistoryEntryId = String.Empty;
        private string _changeText = String.Empty;
        private string _changeTextFallback = String.Empty;
        private DateTime _dateCreated = DateTime.MinValue;
        private string _field = String.Empty;
        private string _filename = String.Empty;
        private string _contentType = String.Empty;
        private int _size = 0;
        /// <summary>
        /// Zero-length rather than null, so a new entry's content can be read for Length without a
        /// null check, unless null is assigned later.
        /// </summary>
        private byte[] _content = new byte[0];
        private KnowledgeBaseArticle _knowledgeBaseArticle = null;
        private User _user = null;
        private User _substituteUser = null;

        #endregion
    }
}
