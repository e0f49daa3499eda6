using System;
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface IAttachmentManager
	/// </summary>
    public interface IAttachmentManager
    {
        /// <summary>
        /// Gets the attachment by id.
        /// </summary>
        /// <param name="_itemId"></param>
        /// <returns></returns>
        CalsaVel.Domain.Attachment GetAttachmentById(long _itemId);

        /// <summary>
        /// Gets the attachment by bo id.
        /// </summary>
        /// <param name="_boAttachmentId"></param>
        /// <returns></returns>
        CalsaVel.Domain.Attachment GetAttachmentByBoId(string _boAttachmentId);


        /// <summary>
        /// Gets the attachment by header id bo id.
        /// </summary>
        /// <param name="_attachmentHeaderId">The _attachment header id.</param>
        /// <param name="_boAttachmentId">The _bo attachment id.</param>
        /// <returns></returns>
        CalsaVel.Domain.Attachment GetAttachmentByHeaderIdBoId(long _attachmentHeaderId, string _boAttachmentId);


        /// <summary>
        /// Looks up an attachment of a configuration item by its bo id, as opposed to the case
        /// attachments found through GetAttachmentByBoId.
        /// </summary>
        CalsaVel.Domain.Attachment GetConfigurationItemAttachmentByBoId(string _boAttachmentId);


        /// <summary>
        /// Gets the attachments by attachment header id.
        /// </summary>
        /// <param name="_attachmentHeaderId"></param>
        /// <param name="_sort"></param>
        /// <returns></returns>
        DataTable GetAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, 
                                                    string _sort);

        /// <summary>
        /// Gets the attachments by attachment header id.
        /// </summary>
        /// <param name="_attachmentHeaderId">The _attachment header id.</param>
        /// <param name="_sort">The _sort.</param>
        /// <param name="_includePrivate">The _include private.</param>
        /// <returns></returns>
        DataTable GetAttachmentsByAttachmentHeaderId(long _attachmentHeaderId, 
                                                bool _includePrivate, 
                                                string _sort);


        

        /// <summary>
        /// Saves the attachment.
        /// </summary>
        /// <param name="_attachment"></param>
        void SaveAttachment(CalsaVel.Domain.Attachment _attachment);

        /// <summary>
        /// Saves the attachment in the context of the given configuration item, so the attachment
        /// is tied to that item.
        /// </summary>
        void SaveAttachmentOfConfigurationItem(CalsaVel.Domain.Attachment _attachment, CalsaVel.Domain.ConfigurationItem _configurationItem);

        /// <summary>
        /// Saves the attachment of a support case; the workflow manager is passed in so the save
        /// can take part in the case workflow of the given case.
        /// </summary>
        void SaveAttachmentOfServiceCall(CalsaVel.Domain.Attachment _attachment, IServiceCallWorkflowManager _serviceCallWorkflowManager, CalsaVel.Domain.ServiceCall _serviceCall);


        /// <summary>
        /// Deletes the attachment.
        /// </summary>
        /// <param name="_attachment"></param>
        void DeleteAttachment(CalsaVel.Domain.Attachment _attachment);

        /// <summary>
        /// Deletes the attachment.
        /// </summary>
        /// <param name="_attachmentID"></param>
        void DeleteAttachment(Int64 _attachmentID);


        /// <summary>
        /// Deletes an attachment in the context of the given configuration item, the counterpart of
        /// SaveAttachmentOfConfigurationItem.
        /// </summary>
        void DeleteAttachmentOfConfigurationItem(CalsaVel.Domain.Attachment _attachment, CalsaVel.Domain.ConfigurationItem _configurationItem);
    }
}
