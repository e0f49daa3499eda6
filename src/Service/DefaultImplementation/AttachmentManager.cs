using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;
using System.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    public class AttachmentManager : IAttachmentManager
    {
        #region attributes
        protected IAttachmentDAO attachmentDAO;

        protected IAttachmentHeaderManager attachmentHeaderManager;

        protected IConfigurationItemHistoryManager configurationItemHistoryManager;

        protected IConfigurationItemManager configurationItemManager;
        #endregion attributes

        #region properties
        public IAttachmentDAO AttachmentDAO
        {
            set { attachmentDAO = value; }
        }

        public IAttachmentHeaderManager AttachmentHeaderManager
        {
            set {attachmentHeaderManager = value; }
        }

        public IConfigurationItemHistoryManager ConfigurationItemHistoryManager
        {
            set { configurationItemHistoryManager = value; }
        }

        public IConfigurationItemManager ConfigurationItemManager
        {
            set { configurationItemManager = value; }
        }

		private IAttachmentFilterManager attachmentFilterManager;

        public IAttachmentFilterManager AttachmentFilterManager
		{
			set { attachmentFilterManager = value; }
		}
		#endregion properties

		#region public methods
		/// <summary>
		/// loads a specific attachment
		/// </summary>
		/// <param name="_itemId">autoincrement id</param>
		/// <returns></returns>
		public Attachment GetAttachmentById(long _itemId)
        {
            return attachmentDAO.GetAttachmentById(_itemId);
        }

		/// <summary>
		/// loads attachments related to an attachment header
		/// </summary>
		/// <param name="_attachmentHeaderId">autoincrement id of the attachment header</param>
		/// <param name="_sort">sorting</param>
		/// <returns></returns>
		public DataTable GetAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, string _sort)
		{
			// Private attachments are included by default.
			return GetAttachmentsByAttachmentHeaderId(_attachmentHeaderId, true, _sort);
		}

		/// <summary>
		/// loads attachments related to an attachment header
		/// </summary>
		/// <param name="_attachmentHeaderId">autoincrement id of the attachment header</param>
		///  <param name="_includePrivate">determines if also private attachments should be loaded</param>
		/// <param name="_sort">sorting</param>
		/// <returns></returns>
		public DataTable GetAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, bool _includePrivate, string _sort)
        {
            return attachmentDAO.LoadAttachmentsByAttachmentHeaderId(_attachmentHeaderId, _includePrivate, _sort);
        }

        /// <summary>
        /// loads a specific attachment
        /// </summary>
        /// <param name="_boAttachmentId">boid of the attachment</param>
        /// <returns></returns>
        public Attachment GetAttachmentByBoId(string _boAttachmentId)
        {
            return attachmentDAO.GetAttachmentByBoId(_boAttachmentId);
        }

        /// <summary>
        /// loads a specific attachment related to a specific attachment header
        /// </summary>
        /// <param name="_attachmentHeaderId">autoincrement id of the attachment header</param>
        /// <param name="_boAttachmentId">boid of the attachment</param>
        /// <returns></returns>
        public Attachment GetAttachmentByHeaderIdBoId(long _attachmentHeaderId, string _boAttachmentId)
        {
            return attachmentDAO.GetAttachmentByHeaderIdBoId(_attachmentHeaderId, _boAttachmentId);
        }

        /// <summary>
        /// loads a specific attachment of a specific configuration item
        /// </summary>
        /// <param name="_boAttachmentId">boid of the attachment</param>
        /// <returns></returns>
        public Attachment GetConfigurationItemAttachmentByBoId(string _boAttachmentId)
        {
            return attachmentDAO.GetConfigurationItemAttachmentByBoId(_boAttachmentId);
        }

        /// <summary>
        /// saves a new attachment for a configuration item
        /// reference to the configuration item must be set prior to that!
        /// </summary>
        /// <param name="_attachment"></param>
        public virtual void SaveAttachment(Attachment _attachment)
        {
            // Validation runs before anything else, so a rejected file never gets an id or a
            // creation date.
            if (!attachmentFilterManager.ValidateAttachments(_attachment))
            {
                throw new AttachmentInvalidException(_attachment.filename);
            }

            // Keeps any id the caller already set; a new id is generated only when the value is
            // null or empty.
            if (string.IsNullOrEmpty(_attachment.boAttachmentId))
            {
                _attachment.boAttachmentId = UniqueIDGenerator.GetID();
            }

            // MinValue counts as "not set"; a date the caller gave is kept as it is.
            if (_attachment.dateCreated.Equals(System.DateTime.MinValue))
            {
                _attachment.dateCreated = System.DateTime.UtcNow;
            }
            attachmentDAO.SaveAttachment(_attachment);
        }

        /// <summary>
        /// saves a new attachment for a configuration item
        /// the configuration item analyzed with new status after call
        /// </summary>
        /// <param name="_attachment"></param>
        /// <param name="_configurationItem"></param>
        [Transaction]
        public void SaveAttachmentOfConfigurationItem(Attachment _attachment, ConfigurationItem _configurationItem)
        {
            // The header is created lazily and saved first, so it has an id before the item points
            // at it.
            if (_configurationItem.AttachmentHeader == null)
            {
                AttachmentHeader attachmentHeader = new AttachmentHeader();
                attachmentHeaderManager.Save(attachmentHeader);
                _configurationItem.AttachmentHeader = attachmentHeader;
                configurationItemManager.SaveConfigurationItem(_configurationItem);
            }
            // The attachment must be linked to the header before SaveAttachment stores it.
            _attachment.AttachmentHeader = _configurationItem.AttachmentHeader;
            this.SaveAttachment(_attachment);
            // The history entry is written last and shares the transaction, so a failure rolls
            // back the whole save.
            configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnAttachmentAdded(_configurationItem);
        }

        /// <summary>
        /// saves a new attachment for a service call
        /// the service call analyzed with new status after call
        /// </summary>
        /// <param name="_attachment"></param>
        /// <param name="_serviceCall"></param>
        [Transaction]
        public void SaveAttachmentOfServiceCall(Attachment _attachment, IServiceCallWorkflowManager _serviceCallWorkflowManager, ServiceCall _serviceCall)
        {
            // Uses the call's hidden header, so these attachments are kept apart from its normal
            // attachments.
            if (_serviceCall.HiddenAttachmentHeader == null)
            {
                AttachmentHeader attachmentHeader = new AttachmentHeader();
                attachmentHeaderManager.Save(attachmentHeader);
                _serviceCall.HiddenAttachmentHeader = attachmentHeader;
                _serviceCallWorkflowManager.SaveServiceCall(_serviceCall);
            }
            // Overwrites any id the caller set. The id is derived from the call, so the call with
            // id 42 gets "signature42", and every such attachment of one call shares a single id.
            _attachment.boAttachmentId = "signature"+_serviceCall.Id;
            _attachment.AttachmentHeader = _serviceCall.HiddenAttachmentHeader;
            this.SaveAttachment(_attachment);
        }

        /// <summary>
        /// deletes an attachment
        /// </summary>
        /// <param name="_attachment"></param>
        public void DeleteAttachment(Attachment _attachment)
        {
            attachmentDAO.Delete(_attachment);
        }

        /// <summary>
        /// deletes an attachment given by ID
        /// </summary>
        /// <param name="_attachmentID"></param>
        public void DeleteAttachment(long _attachmentID)
        {
            attachmentDAO.Delete(_attachmentID);
        }

        /// <summary>
        /// deletes an attachment for a configuration item
        /// the configuration item analyzed with new status after call
        /// </summary>
        /// <param name="_attachment"></param>
        /// <param name="_configurationItem"></param>
        [Transaction]
        public void DeleteAttachmentOfConfigurationItem(Attachment _attachment, ConfigurationItem _configurationItem)
        {
            // Delete first, then write history, within one transaction.
            this.DeleteAttachment(_attachment);
            configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnAttachmentDeleted(_configurationItem);
        }
        #endregion public methods
    }
}
