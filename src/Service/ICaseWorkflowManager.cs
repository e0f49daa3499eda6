/*
 * Declares the case workflow contract that callers code against: four SaveCase overloads take a
 * case plus optional context (custom attributes, a remote incident relation with a remote user id,
 * or a message), and further operations reopen, close, pool or move cases, resume escalation and
 * send free-form notifications. The implementing class is chosen elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	public interface ICaseWorkflowManager {
		void SaveCase(Case _case);

		void SaveCase(Case _case, IList _customAttributes);

		void SaveCase(Case _case, IList _customAttributes, RemoteIncidentRelation _remoteIncidentRelation,
		              long _remoteUserID);

		void SaveCase(Case _case, IList _customAttributes, Message _message);

		bool CheckIfAccessAllowed(Case _case,
		                          string _secretKey);

		IList GetFollowUpActions(Case _case);
		void PushCasesBackToPoolForUser(User _user);

		void SendCaseToLowestSupportLevel(Case _incident);
		void ReopenCase(Case _case, User _user);
		void ResumeEscalationForIncident(Case _case, User _user);

		/// <summary>
		/// Unlike ResumeEscalationForIncident, this takes the cases as rows of a DataTable rather
		/// than as Case objects.
		/// </summary>
		void ResumeEscalationForIncidents(DataTable _caseList, User _user);

		MessageContainer SendFreeFormNotificationAndCreateHistoryEntry(
			CommunicationType _type,
			string _fromString,
			string _toString,
			string _ccString,
			string _bccString,
			string _subject,
			string _body,
			IList _attachments,
			Case _currentCase,
			byte[] _messageToLog
			);

		void SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(Problem _problem);

		void CloseCaseOrSendToLowerLevel(Case _case);

		void VerifyCaseClosable(Case _case);

		/// <summary>
		/// The case is passed by ref, so an implementation may replace the caller's Case reference,
		/// and callers should read _currentIncident again after the call.
		/// </summary>
		bool CheckIfCaseSavedBySomeoneElse(
			ref Case _currentIncident,
			bool _noRedirectIfCaseInPool
			);
	}
}
