/*
 * Persisted attachment belonging to a knowledge base article, adding only the article link to what
 * AttachmentBase holds.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbKnowledgeBaseAttachment", "tbKnowledgeBaseAttachment_ID")]
    public class KnowledgeBaseAttachment : AttachmentBase
    {
		#region Associations
		[PersistentProperty("tbKnowledgeBaseArticle_ID", Type = PersistentProperty.FK)]
		virtual public KnowledgeBaseArticle knowledgeBaseArticle
		{
			set { _knowledgeBaseArticle = value; }
			get { return _knowledgeBaseArticle; }
		}
		#endregion
		#region Member variables
		private KnowledgeBaseArticle _knowledgeBaseArticle = null;
        #endregion

        public KnowledgeBaseAttachment()
        {
        }
        /// <summary>
        /// Passes the IAttachment on to the base constructor. Neither constructor sets the article
        /// link, so it stays null until assigned.
        /// </summary>
        public KnowledgeBaseAttachment(IAttachment _attachmentData) : base(_attachmentData)
        {
        }
    }
}
