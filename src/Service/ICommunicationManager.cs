using System.Collections;
using System.Net.Mail;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service {
	/// <summary>
	/// Service contract for all outgoing mail and remote ticket updates; most methods return a
	/// MessageContainer describing what was sent.
	/// </summary>
	public interface ICommunicationManager {
		/// <summary>
		/// 1.) Sends a mail to the user of the given support case in the
		/// users preferred language to notify him about the creation
		/// of the given support case.
		/// 2.) Sends a mail to parent company recipients, escalation level 1 customer recipients and
		/// escalation level 2 customer recipients about the creation of the given support case.
		/// 3.) Sends a mail to the members of the assigned support team if the case creator is not
		/// a member of the assigned support team.
		/// </summary>
		/// <param name="_case"></param>
		/// <param name="_outsideWorkinghours"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToCustomerAboutCreatedCase(
			Case _case,
			bool _outsideWorkinghours
			);

		/// <summary>
		/// 1.) Sends a mail to the customer of the given support case in the
		/// users preferred language to notify him about the addition
		/// of the given case note; But only if the case note is set to be
		/// visible by the customer.
		/// 2.) Sends a mail to the users of the selected support teams if the
		/// checkboxes are checked. Message are sent also if the case owner is
		/// not subscribed to the systemstatus notiication or acknowledgment
		/// notifications.
		/// 3.) Sends a mail to the members of the assigned support team if the case note creator is not
		/// a member of the assigned support team.
		/// </summary>
		/// <param name="_caseNote"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToSupportTeamsAboutAddedCaseNote(
			CaseNote _caseNote
			);

		/// <summary>
		/// 1.) Sends a mail to the customer of the given support case in the
		/// users preferred language to notify him about the addition
		/// of the given case solution; But only if the case solution is set as
		/// a valid solution.
		/// 2.) Sends a mail to the members of the assigned support team if the case solution creator is not
		/// a member of the assigned support team.
		/// </summary>
		/// <param name="_caseSolution"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToSupportTeamsAboutAddedCaseSolution(CaseSolution _caseSolution);

		/// <summary>
		/// Counterpart of the note and solution notifications, for attachments added to a case.
		/// </summary>
		MessageContainer SendNotificationToSupportTeamsAboutAddedCaseAttachment(CaseAttachment _caseAttachment);

		/// <summary>
		/// Sends a mail to the creator of the given support case in the
		/// users preferred language to notify him about the closure
		/// of the given case. The mail is sent only if the SendMailUponClosure
		/// flag is true.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationAboutSupportCaseClosure(Case _case);

		/// <summary>
		/// Sends notification to support teams if case fields ImportantUpdate or FAPriority were changed.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToSupportTeamsAboutImportantCaseUpdate(Case _case);

		/// <summary>
		/// 1.) Sends a notification to the escalation level 1 customer recipients of the given support case.
		/// 2.) Sends a notification to the assigned support team of the given support case.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(
			Case _case
			);

		/// <summary>
		/// 1.) Sends a notification to the escalation level 2 customer recipients of the given support case.
		/// 2.) Sends a notification to the assigned support team of the given support case.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToEscalationLevel2RecipientsAboutCaseEscalation(
			Case _case
			);

		/// <summary>
		/// 1.) Sends a notification to the new case owner of the given support case.
		/// 2.) Sends notification to assigned support team if the option is checked on support case.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToCaseOwnerAboutOwnerChanged(Case _case);

		/// <summary>
		/// 1.) Sends notification to old and new assigned support team of the given support case.
		/// 2.) Sends notification to old and new case oweners if the option is checked on support case.
		/// </summary>
		/// <param name="_case"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToSupportTeamsAboutSupportTeamChange(Case _case);

		/// <summary>
		/// Sends a notification to the responsible users about the status change of a task of the given forward schedule of changes.
		/// </summary>
		/// <param name="_task"></param>
		/// <param name="_nextTask"></param>
		/// <param name="_fsc"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToResponsibleUsersAboutFscTaskStatusChange(
			Task _task,
			Task _nextTask,
			ForwardScheduleOfChanges _fsc
			);

		/// <summary>
		/// Sends a notification to the responsible that the last task of the given forward schedule of changes has been processed.
		/// </summary>
		/// <param name="_fsc"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToResponsibleAboutLastFscTaskProcessed(
			ForwardScheduleOfChanges _fsc
			);

		/// <summary>
		/// Besides sending the schedule, this writes external ticket ids back onto the given tasks,
		/// so the task list must belong to that schedule.
		/// </summary>
		void SendForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(
			ForwardScheduleOfChanges _forwardScheduleOfChanges,
			IList _tasks
			);

		/// <summary>
		/// Creates a new ticket in remote BO with the given Problem Note.
		/// </summary>
		/// <param name="_problem"></param>
		/// <param name="_note"></param>
		/// <returns>External ticket ID</returns>
		string CreateTicketFromProblemNoteAndReturnExternalTicketId(
			Problem _problem,
			CaseNote _note
			);

		/// <summary>
		/// Updates an existing ticket in remote BO with the given Problem Note data
		/// if the external ticket ID of the given problem is not empty.
		/// </summary>
		/// <param name="_problem"></param>
		/// <param name="_note"></param>
		void UpdateTicketFromProblemNote(
			Problem _problem,
			CaseNote _note
			);

		/// <summary>
		/// Sends a notification to the assigned processor user that a RFC has been accepted.
		/// </summary>
		/// <param name="_requestForChange"></param>
		/// <returns></returns>
		MessageContainer SendNotificationToProcessorUserAboutRequestForChangeAccepted(
			RequestForChange _requestForChange
			);

		/// <summary>
		/// Sent when a processor user is set on a request for change, distinct from the acceptance
		/// notification.
		/// </summary>
		MessageContainer SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(
			RequestForChange _requestForChange
			);

		MessageContainer SendNotificationToProcessorUserAboutChangeProcessorUserSet(
			Change _change
			);

		MessageContainer SendNotificationToResponsibleAboutEightDReportResponsibleChange(EightDReport _eightDReport);

		MessageContainer SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(
			EightDReportMeasure _measure
			);

		MessageContainer SendNotificationToSupportTeamsAboutCaseOverdue(Case _currentCase);

		/// <summary>
		/// Recipients are passed in explicitly as the RFC manager user list rather than derived
		/// from the request.
		/// </summary>
		MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeEscalation(
			RequestForChange _requestForChange,
			IList _rfcManagerUserList
			);

		MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(
			RequestForChange _requestForChange,
			IList _rfcManagerUserList
			);

		MessageContainer SendNotificationToProcessorUserAboutChangeAccepted(
			Change _change
			);

		MessageContainer SendNotificationToCustomerAboutSurvey(Case _case);

		MessageContainer SendNotificationToProblemOwnerAboutExternalStatusChange(Problem _problem);

		MessageContainer SendNotificationToCustomerAboutAddedCaseNote(CaseNote _caseNote);

		/// <summary>
		/// Checks an address list string for validity before it is used as a recipient field.
		/// </summary>
		void ValidateAddressList(
			string _addressList
			);

		/// <summary>
		/// Recipient fields are address list strings, which can be checked first with
		/// ValidateAddressList.
		/// </summary>
		MessageContainer SendFreeFormNotification(
			CommunicationType _communicationType,
			string _from,
			string _to,
			string _carbonCopy,
			string _blindCarbonCopy,
			string _subject,
			string _body,
			IList _attachmentList
			);

		/// <summary>
		/// Short form with only recipient and body; it returns nothing.
		/// </summary>
		void SendFreeFormNotification(
			CommunicationType _communicationType,
			string _to,
			string _body
			);

		/// <summary>
		/// The salutation is supplied by the caller and used in the mail to the user.
		/// </summary>
		void SendRequestedPassword(User _user, string _salutation);
		/// <summary>
		/// Sends a prepared System.Net.Mail message as is.
		/// </summary>
		void SendFreeFormNotification(MailMessage _mailMessage);

		MessageContainer SendNotificationToSlaResponsibleAboutExpiringSla(ServiceLevelAgreementUser _slaUser);

		MessageContainer SendNotificationAboutCasePoll(CasePoll _casePoll);

		MessageContainer SendNotificationUserRegistrationConfirmation(User _user);

		/// <summary>
		/// Parameters are bundled in one object instead of separate arguments.
		/// </summary>
		MessageContainer SendNotificationLicenseStatistic(LicenseStatisticCommunicationManagerParam _param);

		MessageContainer SendNotificationToCustomerAboutAddedCaseSolution(CaseSolution _caseSolution);
	}
}
