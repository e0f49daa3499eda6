/*
 * Manages attachments of 8D reports. Reads pass straight to the DAO. A save stamps a creation time
 * on new attachments, validates them through the attachment filter manager, assigns an attachment
 * id if none is set, persists them and writes a history entry. A delete persists first and then
 * writes a history entry.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	public class EightDReportAttachmentManager : IEightDReportAttachmentManager
	{
		//Properties
        public IEightDReportHistoryEntryManager EightDReportHistoryEntryManager
        {
            set
            {
                this.eightDReportHistoryEntryManager = value;
            }
        }
        public IEightDReportAttachmentDAO EightDReportAttachmentDAO
        {
            set
            {
                this.eightDReportAttachmentDAO = value;
            }
        }
        public IAttachmentFilterManager AttachmentFilterManager
        {
            set
            {
                this.attachmentFilterManager = value;
            }
        }
		
		public EightDReportAttachment GetEightDReportAttachmentById(long _id)
		{
			return eightDReportAttachmentDAO.LoadById( _id );
		}
		
		public void SaveEightDReportAttachment(EightDReportAttachment _eightDReportAttachment)
		{
            // Only attachments that are not yet persistent get a creation time, so re-saving keeps
            // the first one. The history entry written below copies this date.
            if (!_eightDReportAttachment.isPersistent())
            {
                _eightDReportAttachment.dateCreated = System.DateTime.UtcNow;
            }

            // Validation runs after the date is stamped but before any write. An invalid
            // attachment throws AttachmentInvalidException carrying its filename, and nothing is
            // saved.
            if (!attachmentFilterManager.ValidateAttachments(_eightDReportAttachment))
            {
                throw new AttachmentInvalidException(_eightDReportAttachment.filename);
            }

            // An empty attachment id is replaced with a generated one; an id that is already set
            // is kept.
            if (_eightDReportAttachment.boAttachmentId.Equals(string.Empty))
            {
                _eightDReportAttachment.boAttachmentId = UniqueIDGenerator.GetID();
            }

            this.eightDReportAttachmentDAO.Save(_eightDReportAttachment);
            // The history entry is written only after the DAO save returns.
            eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportAttachmentAdded(_eightDReportAttachment);
		}

        public void DeleteEightDReportAttachment(EightDReportAttachment _eightDReportAttachment)
        {
            this.eightDReportAttachmentDAO.Delete(_eightDReportAttachment);
            // The history entry records the deleted attachment's filename.
            eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnEightDReportAttachmentDeleted(_eightDReportAttachment);
        }
		
		public IList GetEightDReportAttachmentsByEightDReport(EightDReport _eightDReport)
		{
			return eightDReportAttachmentDAO.LoadEightDReportAttachmentsByEightDReport(_eightDReport);
		}

        /// <summary>
        /// The sort column and direction are passed as strings to the DAO, which builds the
        /// DataTable.
        /// </summary>
        public DataTable GetEightDReportAttachmentsByEightDReportInDataTable(EightDReport _eightDReport, string _sortColumn, string _sortDirection)
        {
            return this.eightDReportAttachmentDAO.LoadEightDReportAttachmentsByEightDReportInDataTable(_eightDReport, _sortColumn, _sortDirection);
        }
	
		
		public EightDReportAttachment GetAttachmentByEightDReportAndBOId(EightDReport _eightDReport, string _boAttachmentId)
        {
            return eightDReportAttachmentDAO.LoadByEightDReportAndBOId(_eightDReport, _boAttachmentId);
        }

		private IEightDReportAttachmentDAO eightDReportAttachmentDAO;

		private IEightDReportHistoryEntryManager eightDReportHistoryEntryManager;

		private IAttachmentFilterManager attachmentFilterManager;
	}
}
