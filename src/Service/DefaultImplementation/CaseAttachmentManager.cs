using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Core.IO;
using Spring.Transaction.Interceptor;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Default implementation of the case attachment manager
	/// </summary>
	public class CaseAttachmentManager : ICaseAttachmentManager
	{
	    private static readonly ILog log = LogManager.GetLogger(typeof(CaseAttachmentManager));

		private CalsaVel.Data.ICaseAttachmentDAO caseAttachmentDAO;
		private ICaseHistoryEntryManager caseHistoryEntryManager;
		private ICommunicationManager communicationManager;
		private IAttachmentFilterManager attachmentFilterManager;

		/// <summary>
		/// Setter injected reference to the DAO object for the case attachment
		/// </summary>
		public CalsaVel.Data.ICaseAttachmentDAO CaseAttachmentDAO
		{
			set { caseAttachmentDAO = value; }
		}

        /// <summary>
        /// Setter injected dao for the relations between case attachments and messages.
        /// </summary>
        public ICaseAttachmentAndMessageRelationDAO CaseAttachmentAndMessageRelationDAO 
        { private get; set; }

		/// <summary>
		/// Setter injected reference to the case history entry manager.
		/// </summary>
		public ICaseHistoryEntryManager CaseHistoryEntryManager
		{
			set { caseHistoryEntryManager = value; }
		}

		/// <summary>
		/// The communication manager is set via dependency injection. 
		/// </summary>
		public ICommunicationManager CommunicationManager
		{
			set { communicationManager = value; }
		}

		/// <summary>
		/// The attachment filter manager is set via dependency injection.
		/// </summary>
		public IAttachmentFilterManager AttachmentFilterManager
		{
			set { attachmentFilterManager = value; }
		}

		#region ICaseAttachmentManager Members

		/// <summary>
		/// Load an attachment object by case and boId.
		/// </summary>
		public CaseAttachment GetCaseAttachmentByCaseAndBoId(CalsaVel.Domain.Case _case, string _boAttachmentId)
		{
			return caseAttachmentDAO.LoadByCaseAndBOId(_case, _boAttachmentId);
		}

		/// <summary>
		/// Load an attachment object by id.
		/// </summary>
		public CaseAttachment GetCaseAttachmentById(long _id)
		{
			return caseAttachmentDAO.LoadById(_id);
		}

		/// <summary>
        /// Save a case attachment object to the database. Create a case history entry that says the attachment was added.
        /// </summary>
		/// <param name="_caseAttachment"></param>
        /// <param name="_message"></param>
		public void SaveCaseAttachmentAndCreateMessageRelation(CaseAttachment _caseAttachment, Message _message)
		{
            // The attachment is saved first, so it is persistent before the relation row that
            // refers to it is created.
            SaveCaseAttachment(_caseAttachment);
            CaseAttachmentAndMessageRelationDAO.CreateCaseAttachmentAndMessageRelation(_caseAttachment, _message);

        }

		/// <summary>
		/// Convenience overload for attachments that do not come from a remote incident, so the
		/// regular "attachment added" history entry is written.
		/// </summary>
		public void SaveCaseAttachment(CalsaVel.Domain.CaseAttachment _caseAttachment)
		{
			SaveCaseAttachment(_caseAttachment, null);
		}

		/// <summary>
		/// Save a case attachment object to the database. Create a case history entry that says the attachment was added.
		/// </summary>
		/// <param name="_caseAttachment"></param>
		/// <param name="_remoteIncidentRelation"></param>
		public void SaveCaseAttachment(CaseAttachment _caseAttachment, RemoteIncidentRelation _remoteIncidentRelation)
		{
			// Validation runs before any defaults are filled in or anything is written. A rejected
			// file leaves no row, history entry or notification behind.
			if (! attachmentFilterManager.ValidateAttachments(_caseAttachment))
			{
				throw new AttachmentInvalidException(_caseAttachment.filename);
			}

			// This compares with Equals, so boAttachmentId must not be null here. Only an empty
			// string gets a generated id.
			if (_caseAttachment.boAttachmentId.Equals(string.Empty))
			{
				_caseAttachment.boAttachmentId = UniqueIDGenerator.GetID();
			}

			// DateTime.MinValue means the date was never set. A date the caller supplied is kept.
			if (_caseAttachment.dateCreated.Equals(DateTime.MinValue))
			{
				_caseAttachment.dateCreated = DateTime.UtcNow;
			}

			// A null ContentId is normalised to an empty string, so the stored value is never
			// null.
			if (string.IsNullOrEmpty(_caseAttachment.ContentId))
			{
				_caseAttachment.ContentId = string.Empty;
			}

			caseAttachmentDAO.Save(_caseAttachment);

			// The kind of history entry depends on the source. A remote relation records the file
			// name against that relation instead of the plain attachment.
			if (_remoteIncidentRelation == null)
			{
				caseHistoryEntryManager.
					CreateCaseHistoryEntryOnCaseAttachmentAdded(_caseAttachment);
			} 
			else
			{
				caseHistoryEntryManager.CreateCaseHistoryEntryOnRemoteCaseAttachmentAdded(
					_caseAttachment.filename, _remoteIncidentRelation);
			}
            // The attachment and its history entry are already written by now. A failed
            // notification is only logged and does not undo the save. Other exception types still
            // propagate.
            try
            {
                communicationManager.SendNotificationToSupportTeamsAboutAddedCaseAttachment(_caseAttachment);
            }
            catch (SendNotificationException e)
            {
                log.Error("SendNotificationToSupportTeamsAboutAddedCaseAttachment failed during SaveCaseAttachment", e);
            }

		}

		/// <summary>
		/// Delete a case attachment object from the database. Create a case history entry that says the attachment has been deleted.
		/// </summary>
		public void DeleteCaseAttachment(CaseAttachment _caseAttachment)
		{
            // Message relations are removed before the attachment row, so no relation is left
            // pointing at a deleted attachment.
            CaseAttachmentAndMessageRelationDAO.RemoveRelationsOfCaseAttachment(_caseAttachment);
            caseAttachmentDAO.Delete(_caseAttachment);

			// The history entry is written after the delete, so it is created only if the delete
			// did not throw.
			caseHistoryEntryManager.
				CreateCaseHistoryEntryOnCaseAttachmentDeleted(_caseAttachment);
		}

		/// <summary>
		/// Load all the case attachment objects belonging to a specific case.
		/// </summary>
		public IList GetCaseAttachmentsByCase(CalsaVel.Domain.Case _case)
		{
			return caseAttachmentDAO.LoadCaseAttachmentsByCase(_case);
		}

		/// <summary>
		/// Load all the case attachment objects belonging to a specific message.
		/// </summary>
		public IList GetCaseAttachmentsByMessage(CalsaVel.Domain.Message _message)
		{
            // A message that is not yet persistent cannot have stored attachments. It gets an
            // empty list without a database query.
            IList attachments = _message.isPersistent() ?
		        caseAttachmentDAO.LoadCaseAttachmentsByMessage(_message) : new ArrayList();
		    return attachments;
		}

		#endregion
	}
}
