/*
 * Persisted knowledge base article. It holds title, keywords, problem, solution and notes texts,
 * type and status codes, and two dates. It also links to a SupportCategory, User,
 * ConfigurationItem, Case and Mandator. Each persisted property wraps one field and is tagged with
 * its column, and the associations are virtual and tagged as foreign keys. kbaAttachments is the
 * one property without a PersistentProperty tag, and it holds an untyped ArrayList.
 */
using System;
using System.Collections;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbKnowledgeBaseArticle", "tbKnowledgeBaseArticle_ID")]
    public class KnowledgeBaseArticle : Persistent
    {
        #region Properties

        [PersistentProperty("boKnowledgeBaseArticleId")]
        public string boKnowledgeBaseArticleId
        {
            set { _boKnowledgeBaseArticleId = value; }
            get { return _boKnowledgeBaseArticleId; }
        }

        /// <summary>
        /// Starts empty, which matches neither KnowledgeBaseArticleType.KBA ("A") nor KnownError
        /// ("E"). The setter accepts any string.
        /// </summary>
        [PersistentProperty("discriminator")]
        public string discriminator
        {
            set { _discriminator = value; }
            get { return _discriminator; }
        }

        [PersistentProperty("title")]
        public string title
        {
            set { _title = value; }
            get { return _title; }
        }

        [PersistentProperty("keywords")]
        public string keywords
        {
            set { _keywords = value; }
            get { return _keywords; }
        }

        [PersistentProperty("isPrivate")]
        public bool isPrivate
        {
            set { _isPrivate = value; }
            get { return _isPrivate; }
        }

        /// <summary>
        /// The default 0 equals KnowledgeBaseArticleStatus.Proposed. The setter takes any int,
        /// including Unknown (-1).
        /// </summary>
        [PersistentProperty("status")]
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }

        [PersistentProperty("problem")]
        public string problem
        {
            get { return _problem; }
            set { _problem = value; }
        }

        [PersistentProperty("solution")]
        public string solution
        {
            get { return _solution; }
            set { _solution = value; }
        }

        [PersistentProperty("notes")]
		public string notes
		{
			get { return _notes; }
			set { _notes = value; }
		}

		[PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            set { _dateCreated = value; }
            get { return _dateCreated; }
        }

        /// <summary>
        /// DateTime.MinValue until set. Nothing here ties it to status or to dateCreated.
        /// </summary>
        [PersistentProperty("dateSolved")]
        public DateTime dateSolved
        {
            set { _dateSolved = value; }
            get { return _dateSolved; }
        }

        #endregion

        #region Associations
        [PersistentProperty("tbSupportCategory_ID", Type = PersistentProperty.FK)]
        virtual public SupportCategory supportCategory
        {
            set { _supportCategory = value;; }
            get { return _supportCategory; }
        }

        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        virtual public User user
        {
            set { _user = value;; }
            get { return _user; }
        }

        [PersistentProperty("tbConfigurationItem_ID", Type = PersistentProperty.FK)]
        virtual public ConfigurationItem configurationItem
        {
            set { _configurationItem = value;; }
            get { return _configurationItem; }
        }

        /// <summary>
        /// The property supportCase holds a Case through column tbSupportCase_ID; it is null on a
        /// new article.
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        virtual public Case supportCase
        {
            set { _supportCase = value; }
            get { return _supportCase; }
        }
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        virtual public Mandator mandator
        {
            set { _mandator = value; }
            get { return _mandator; }
        }
        #endregion

        #region AttachmentProperty
        /// <summary>
        /// Carries no PersistentProperty tag, unlike the other properties. The ArrayList is
        /// untyped, so it can hold elements of any type. It is null until assigned, because
        /// _kbaAttachments has no initializer.
        /// </summary>
        public ArrayList kbaAttachments
        {
            set { _kbaAttachments = value; }
            get { return _kbaAttachments; }
        }
        #endregion

        #region Member variables

        /// <summary>
        /// Strings start empty and dates at DateTime.MinValue. The association fields and the
        /// attachment list have no initializer, so they start null.
        /// </summary>
        private string _boKnowledgeBaseArticleId = string.Empty;
        private string _title = string.Empty;
        private string _keywords = string.Empty;
        private string _problem = string.Empty;
        private string _solution = string.Empty;
		private string _notes = string.Empty;
        private DateTime _dateCreated = DateTime.MinValue;
        private DateTime _dateSolved = DateTime.MinValue;
        private string _discriminator = string.Empty;
        private bool _isPrivate = false;
        private int _status = 0;
        private SupportCategory _supportCategory;
        private User _user;
        private ConfigurationItem _configurationItem;
        private Case _supportCase;
		private Mandator _mandator;
        private ArrayList _kbaAttachments;
        #endregion
    }
}
