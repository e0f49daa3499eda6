using System;
using System.Collections;
using System.Data;

using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default implementation of the <see cref="IKnowledgeBaseArticleManager"/> interface.
    /// </summary>
    public class KnowledgeBaseArticleManager : IKnowledgeBaseArticleManager
    {
        /// <summary>
        /// Collaborators are injected by Spring.NET through the write-only setters below; each must
        /// be set before any method runs, since no method checks for null.
        /// </summary>
        private ICaseAndKnowledgeBaseArticleRelationManager caseAndKnowledgeBaseArticleRelationManager;
        private ICaseAttachmentManager caseAttachmentManager;
        private ICaseNoteManager caseNoteManager;
        private ICaseSolutionManager caseSolutionManager;
        private IConfigurationItemManager configurationItemManager;
        private IGlobalSettings globalSettings;
        private IKnowledgeBaseArticleDAO knowledgeBaseArticleDAO;
        private IKnowledgeBaseAttachmentDAO knowledgeBaseAttachmentDAO;
        private IKnowledgeBaseArticleHistoryEntryDAO knowledgeBaseArticleHistoryEntryDAO;
        private IKnowledgeBaseArticleAndSupportCaseDAO knowledgeBaseArticleAndSupportCaseDAO;
        private IKnowledgeBaseAttachmentManager knowledgeBaseAttachmentManager;
        private IKnowledgeBaseArticleHistoryEntryManager knowledgeBaseArticleHistoryEntryManager;
        private IUserContextManager userContextManager;

        public ICaseAndKnowledgeBaseArticleRelationManager CaseAndKnowledgeBaseArticleRelationManager
        {
            set { caseAndKnowledgeBaseArticleRelationManager = value; }
        }

        public ICaseAttachmentManager CaseAttachmentManager
        {
            set { caseAttachmentManager = value; }
        }

        public ICaseNoteManager CaseNoteManager
        {
            set { caseNoteManager = value; }
        }

        public ICaseSolutionManager CaseSolutionManager
        {
            set { caseSolutionManager = value; }
        }

        public IConfigurationItemManager ConfigurationItemManager
        {
            set { configurationItemManager = value; }
        }

        public IGlobalSettings GlobalSettings
        {
            set { globalSettings = value; }
        }

        public IKnowledgeBaseArticleDAO KnowledgeBaseArticleDAO
        {
            set { knowledgeBaseArticleDAO = value; }
        }

        public IKnowledgeBaseAttachmentDAO KnowledgeBaseAttachmentDAO
        {
            set { knowledgeBaseAttachmentDAO = value; }
        }

        public IKnowledgeBaseArticleHistoryEntryDAO KnowledgeBaseArticleHistoryEntryDAO
        {
            set { knowledgeBaseArticleHistoryEntryDAO = value; }
        }

        public IKnowledgeBaseArticleAndSupportCaseDAO KnowledgeBaseArticleAndSupportCaseDAO
        {
            set { knowledgeBaseArticleAndSupportCaseDAO = value; }
        }

        public IKnowledgeBaseAttachmentManager KnowledgeBaseAttachmentManager
        {
            set { knowledgeBaseAttachmentManager = value; }
        }

        public IKnowledgeBaseArticleHistoryEntryManager KnowledgeBaseArticleHistoryEntryManager
        {
            set { knowledgeBaseArticleHistoryEntryManager = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        /// <summary>
        /// Loads a <see cref="KnowledgeBaseArticle"/> by its id.
        /// </summary>
        /// <param name="_id">The id.</param>
        /// <returns>
        /// the <see cref="KnowledgeBaseArticle"/> or null if no such <see cref="KnowledgeBaseArticle"/> exists
        /// </returns>
        public KnowledgeBaseArticle GetKnowledgeBaseArticleById(long _id)
        {
            // Passes straight through to the DAO; returns whatever it loads for the id.
            return knowledgeBaseArticleDAO.LoadById(_id);
        }

        /// <summary>
        /// Loads all necessary data for the <see cref="KnowledgeBaseArticle"/>s to search for a table.
        /// </summary>
        /// <param name="_searchExpression">The search expression.</param>
        /// <param name="_status">The status value.</param>
        /// <param name="_discriminator">The discriminator.</param>
        /// <param name="_activeSupportCategory">The support category.</param>
        /// <param name="_currentAndSubCategoryIDList">List of current and sub category ids.</param>
        /// <param name="_activeConfigurationItem">The configurationItem.</param>
        /// <param name="_showPrivate">if set to <c>true</c> include also private entries.</param>
        /// <param name="_showAllCategories">if set to <c>true</c> overrides <paramref name="_currentAndSubCategoryIDList"/>.</param>
        /// <param name="_mandator">the mandator.</param>
        /// <param name="_locale">the locale.</param>
        /// <param name="_sortColumn">The sort column.</param>
        /// <param name="_sortOrder">The sort order.</param>
        /// <returns>
        /// a <see cref="DataTable"/>
        /// </returns>
        public DataTable SearchKnowledgeBaseArticles(
            string _searchExpression, 
            int _status,
            string _discriminator,
            SupportCategory _activeSupportCategory,
            IList _currentAndSubCategoryIDList,
            ConfigurationItem _activeConfigurationItem,
            bool _showPrivate,
            bool _showAllCategories,
            Locale _locale,
            string _sortColumn, 
            string _sortOrder,
            Mandator _mandator)
        {
            // The row limit comes from globalSettings.selectTopNumber, not from the caller, so
            // every search is capped at the same configured count.
            return knowledgeBaseArticleDAO.SearchKnowledgeBaseArticles(_searchExpression, 
                                                _status, 
                                                _discriminator, 
                                                _activeSupportCategory, 
                                                _currentAndSubCategoryIDList,
                                                _activeConfigurationItem,
                                                _showPrivate,
                                                _showAllCategories,
                                                _locale,
                                                _sortColumn, 
                                                _sortOrder, 
                                                _mandator, 
                                                globalSettings.selectTopNumber);
        }

        /// <summary>
        /// Saves a <see cref="KnowledgeBaseArticle"/> to the database.
        /// </summary>
        /// <param name="_knowledgeBaseArticle">the <see cref="KnowledgeBaseArticle"/></param>
        public void SaveKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            // Persistence must be read before the save, because after the DAO saves the article it
            // counts as persistent and a new article could no longer be told apart from an update.
            Boolean _createEntries = !_knowledgeBaseArticle.isPersistent();
            KnowledgeBaseArticle _tmpKnowledgeBaseArticle = new KnowledgeBaseArticle();
            if (_createEntries)
            {
                // set creation time
                _knowledgeBaseArticle.dateCreated = DateTime.UtcNow;
            }
            else
            {
                // The stored copy is loaded before the save so its status can be compared with the
                // incoming one afterwards; loading it later would see the new status and never log
                // a change.
                _tmpKnowledgeBaseArticle = this.GetKnowledgeBaseArticleById(_knowledgeBaseArticle.Id);
            }
            
            // save
            knowledgeBaseArticleDAO.Save(_knowledgeBaseArticle);

            if (_createEntries)
            {
                // create creation history entry
                knowledgeBaseArticleHistoryEntryManager.CreateHistoryEntryOnKnowledgeBaseArticleCreated(_knowledgeBaseArticle);
            }
            else
            {
                // Only a status difference produces a history entry; edits to other fields of an
                // existing article leave no trace in the history.
                if (_knowledgeBaseArticle.status != _tmpKnowledgeBaseArticle.status)
                {
                    knowledgeBaseArticleHistoryEntryManager.CreateHistoryEntryOnStatusChanged(_knowledgeBaseArticle);
                }
            }
        }

        /// <summary>
        /// Creates a KBA from a support case.
        /// </summary>
        /// <param name="_case">The <see cref="CalsaVel.Domain.Case"/>.</param>
        /// <returns>
        /// the created (and saved) <see cref="KnowledgeBaseArticle"/>
        /// </returns>
        public KnowledgeBaseArticle CreateAndSaveKbaFromSupportCase(Case _case)
        {
            // Builds, saves and links an article from a case. Each step runs in order on its own;
            // this method has no transaction attribute of its own, so a failure partway can leave
            // a saved article without its relation or attachments.
            KnowledgeBaseArticle _kba = new KnowledgeBaseArticle();
            // A case with discriminator "P" yields an article with discriminator "E"; every other
            // case yields "A" with status 0.
            if (_case.discriminator == "P")
            {
                _kba.discriminator = "E";
                // Case status 3 maps to article status 4, which ChangeKnowledgeBaseArticleStatus
                // treats as solved, so the solved date is taken from the case's closing date.
                if (_case.caseStatus == 3)
                {
                    _kba.status = 4;
                    _kba.dateSolved = _case.dateClosed;
                }
                else
                {
                    _kba.status = 0;
                }
            }
            else
            {
                _kba.discriminator = "A";
                _kba.status = 0;
            }

            _kba.supportCategory = _case.supportCategory;
            _kba.problem = _case.problemDescription;
            _kba.title = _case.problemTitle;
            _kba.supportCase = _case;
            _kba.user = userContextManager.CurrentUser;
            _kba.mandator = userContextManager.CurrentUser.currentRole.mandator;

            // extract solutions from case
            IList _solutionList = caseSolutionManager.GetCaseSolutionsByCase(_case);
            // Solution texts are joined with "<br>" after each one, so a case with two solutions
            // gives "s1<br>s2<br>"; no solutions leaves solution unset.
            for (int _i = 0; _i < _solutionList.Count; _i++)
            {
                CaseSolution _caseSolution = (CaseSolution)_solutionList[_i];
                _kba.solution += _caseSolution.solutionText + "<br>";
            }

            // extract notes from case
            IList _noteList = caseNoteManager.GetCaseNotesByCase(_case);
            // Notes are joined with "\n" after each one, unlike solutions, which use "<br>".
            for (int _i = 0; _i < _noteList.Count; _i++)
            {
                CaseNote _note = (CaseNote)_noteList[_i];
                _kba.notes += _note.noteText + "\n";
            }

            // get configurationItem of case if there is one
            IList _citems = configurationItemManager.GetConfigurationItemsOfCase(_case);
            // Only the first configuration item of the case is carried over; any further items are
            // dropped, and none leaves the field unset.
            if (_citems.Count > 0)
            {
                _kba.configurationItem = _citems[0] as ConfigurationItem;
            }

            // The article must be saved before the relation and attachments are created, since
            // both refer to the persisted article.
            this.SaveKnowledgeBaseArticle(_kba);

            // save the connection between KBA and case
            caseAndKnowledgeBaseArticleRelationManager.AddCaseAndKnowledgeBaseArticleRelation(_case, _kba);

            // get all case attachments and create KBAAttachments out of the case attachments
            IList _caseAttachments = caseAttachmentManager.GetCaseAttachmentsByCase(_case);
            for (int _i = 0; _i < _caseAttachments.Count; _i++)
            {
                CaseAttachment _caseAttachment = (CaseAttachment)_caseAttachments[_i];
                KnowledgeBaseAttachment _knowledgeBaseAttachment = new KnowledgeBaseAttachment();
                _knowledgeBaseAttachment.content = _caseAttachment.content;
                _knowledgeBaseAttachment.contentType = _caseAttachment.contentType;
                _knowledgeBaseAttachment.filename = _caseAttachment.filename;
                _knowledgeBaseAttachment.size = _caseAttachment.size;
                _knowledgeBaseAttachment.title = _caseAttachment.title;
                // Each copied attachment gets a fresh id from UniqueIDGenerator rather than
                // reusing the case attachment's.
                _knowledgeBaseAttachment.boAttachmentId = UniqueIDGenerator.GetID();
                _knowledgeBaseAttachment.isPrivate = _caseAttachment.isPrivate;
                _knowledgeBaseAttachment.dateCreated = DateTime.UtcNow;
                // Attachments are owned by the current user who creates the article, not by the
                // case attachment's author.
                _knowledgeBaseAttachment.user = _kba.user;
                _knowledgeBaseAttachment.knowledgeBaseArticle = _kba;

                knowledgeBaseAttachmentManager.SaveKnowledgeBaseAttachment(_knowledgeBaseAttachment);
            }

            // Returns the same instance that was saved, now persistent.
            return _kba;
        }

        /// <summary>
        /// Deletes a <see cref="KnowledgeBaseArticle"/> from the database.
        /// </summary>
        /// <param name="_knowledgeBaseArticle">the <see cref="KnowledgeBaseArticle"/></param>
        [Spring.Transaction.Interceptor.Transaction]
        public void DeleteKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle)
        {
            // delete all KBAAttachments of the KBA
            knowledgeBaseAttachmentDAO.DeleteAllAttachmentsOfKnowledgeBaseArticle(_knowledgeBaseArticle);

            // delete all KBAHistoryEntries of the KBA
            knowledgeBaseArticleHistoryEntryDAO.DeleteAllHistoryEntriesOfKnowledgeBaseArticle(_knowledgeBaseArticle);

            // delete relation to a support case
            knowledgeBaseArticleAndSupportCaseDAO.DeleteSupportCaseRelationOfKnowledgeBaseArticle(_knowledgeBaseArticle);
            
            // remove KBA from database
            knowledgeBaseArticleDAO.Delete(_knowledgeBaseArticle);
        }

        /// <summary>
        /// Changes the status of a <see cref="KnowledgeBaseArticle"/> in the database.
        /// </summary>
        /// <param name="_knowledgeBaseArticle">the <see cref="KnowledgeBaseArticle"/></param>
        /// <param name="_status">The new status value.</param>
        public void ChangeKnowledgeBaseArticleStatus(KnowledgeBaseArticle _knowledgeBaseArticle, int _status)
        {
            // The status is set on the passed object even when the save below is skipped, so the
            // caller's instance may differ from the database.
            _knowledgeBaseArticle.status = _status;

            // Status 4 stamps the solved date with the current UTC time; any other status resets
            // it to DateTime.MinValue.
            if (_status == 4) // solved
            {
                _knowledgeBaseArticle.dateSolved = System.DateTime.UtcNow;
            }
            else
            {
                _knowledgeBaseArticle.dateSolved = DateTime.MinValue;
            }

            // Status 2 is saved only for articles with discriminator "E"; for any other
            // discriminator the change stays in memory and no history entry is written.
            if (_status != 2 || ((_status == 2) && (_knowledgeBaseArticle.discriminator == "E")))
            {
                this.SaveKnowledgeBaseArticle(_knowledgeBaseArticle);
            }
        }

        /// <summary>
        /// Closes the knowledge base articles of the support case, status 'hidden'.
        /// </summary>
        /// <param name="_case">The case.</param>
        public void CloseKnowledgeBaseArticlesOfCase(Case _case)
        {
            // The DAO performs the bulk close for all articles of the case; no history entries are
            // written here.
            knowledgeBaseArticleDAO.CloseKnowledgeBaseArticlesOfCase(_case);
        }
    }
}
