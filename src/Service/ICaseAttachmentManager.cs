/*
 * Declares lookup, save, delete and listing operations for case attachments. The lists come back
 * as a non-generic IList, so callers cast each element.
 */
using System.Collections;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseAttachmentManager.
	/// </summary>
	public interface ICaseAttachmentManager
	{
		CalsaVel.Domain.CaseAttachment GetCaseAttachmentByCaseAndBoId(CalsaVel.Domain.Case _case, string _boAttachmentId);

		CalsaVel.Domain.CaseAttachment GetCaseAttachmentById(long _id);

		/// <summary>
		/// This overload pairs the attachment with a message. GetCaseAttachmentsByMessage is the
		/// matching read by message.
		/// </summary>
		void SaveCaseAttachmentAndCreateMessageRelation(CalsaVel.Domain.CaseAttachment _caseAttachment, CalsaVel.Domain.Message _message);

        void SaveCaseAttachment(CalsaVel.Domain.CaseAttachment _caseAttachment);

		void SaveCaseAttachment(CalsaVel.Domain.CaseAttachment _caseAttachment, CalsaVel.Domain.RemoteIncidentRelation _remoteIncidentRelation);

		void DeleteCaseAttachment(CalsaVel.Domain.CaseAttachment _caseAttachment);

        IList GetCaseAttachmentsByCase(CalsaVel.Domain.Case _case);

        IList GetCaseAttachmentsByMessage(CalsaVel.Domain.Message _message);
	}
}
