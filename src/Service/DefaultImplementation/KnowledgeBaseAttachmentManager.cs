/*
 * Saves, loads and deletes knowledge base attachments through a data access object. Saving first
 * runs the attachment through the attachment filter, then gives it a business id if it has none.
 * Deleting also writes a history entry for the article. The collaborators arrive through
 * write-only properties.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Data;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of KnowledgeBaseAttachmentManager.
    /// </summary>
    public class KnowledgeBaseAttachmentManager : IKnowledgeBaseAttachmentManager
    {
        private IKnowledgeBaseAttachmentDAO knowledgeBaseAttachmentDAO;

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public IKnowledgeBaseAttachmentDAO KnowledgeBaseAttachmentDAO
        {
            set { knowledgeBaseAttachmentDAO = value; }
        }

        private IKnowledgeBaseArticleHistoryEntryManager knowledgeBaseArticleHistoryEntryManager;

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public IKnowledgeBaseArticleHistoryEntryManager KnowledgeBaseArticleHistoryEntryManager
        {
            set { knowledgeBaseArticleHistoryEntryManager = value; }
        }
        
        private IAttachmentFilterManager attachmentFilterManager;

        /// <summary>
        /// Getter/Setter of attachmentFilterManager for Spring DI
        /// </summary>
        public IAttachmentFilterManager AttachmentFilterManager
        {
            set { attachmentFilterManager = value; }
        }

        /// <summary>
        /// <see cref="IKnowledgeBaseAttachmentManager"/>
        /// </summary>
        public void SaveKnowledgeBaseAttachment(KnowledgeBaseAttachment _knowledgeBaseAttachment)
        {
            // check for attachment filter
            if (!attachmentFilterManager.ValidateAttachments(_knowledgeBaseAttachment))
            {
                // Validation comes first, so a rejected attachment raises
                // AttachmentInvalidException carrying its file name and is neither given an id nor
                // saved.
                throw new AttachmentInvalidException(_knowledgeBaseAttachment.filename);
            }
            // An empty id is replaced by a newly generated one, and an existing id is kept, so
            // saving an already stored attachment again keeps its id.
            if (_knowledgeBaseAttachment.boAttachmentId.Equals(String.Empty))
            {
                _knowledgeBaseAttachment.boAttachmentId = UniqueIDGenerator.GetID();
            }
            knowledgeBaseAttachmentDAO.Save(_knowledgeBaseAttachment);
        }

        public KnowledgeBaseAttachment GetKnowledgeBaseAttachmentByKnowledgeBaseArticleAndBOId(KnowledgeBaseArticle _knowledgeBaseArticle, string _boAttachmentId)
        {
            return knowledgeBaseAttachmentDAO.LoadByKnowledgeBaseArticleAndBOId(_knowledgeBaseArticle, _boAttachmentId);
        }

        public void DeleteKnowledgeBaseAttachment(KnowledgeBaseAttachment _knowledgeBaseAttachment)
        {
            knowledgeBaseAttachmentDAO.Delete(_knowledgeBaseAttachment);
            // The history entry is written only after the delete call returns; if the delete
            // throws, no entry is recorded.
            knowledgeBaseArticleHistoryEntryManager.CreateHistoryEntryOnKnowledgeBaseAttachmentDeleted(_knowledgeBaseAttachment);
        }
    }
}
