using System;
using System.Collections;
using System.Net.Mail;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Builds and sends e-mail notifications; most methods return a MessageContainer describing
    /// what was sent.
    /// </summary>
    public interface ICommunicationManagerMailSupport
    {
        /// <summary>
        /// Checks a raw address string before it is used as a recipient.
        /// </summary>
        bool IsAddressValid(String _rawAddress);

        /// <summary>
        /// Extracts the display name part of a raw address.
        /// </summary>
        String TransformAddressDisplayName(String _rawAddress);

        /// <summary>
        /// Extracts the plain address part of a raw address.
        /// </summary>
        String TransformAddress(String _rawAddress);

        /// <summary>
        /// Also notifies the given substitute addresses of the creator.
        /// </summary>
        MessageContainer SendNotificationToCreatorUserAboutClosedProblem(Case _case,
                                                                         User _creator,
                                                                         IList _substituteAddresses);

        /// <summary>
        /// _outsideWorkinghours lets the message state that the case came in outside working hours.
        /// </summary>
        MessageContainer SendNotificationToCustomerAboutCreatedCase(Case _case, Customer _customer, Boolean _outsideWorkinghours);

        MessageContainer SendNotificationToCustomerAboutClosedCase(Case _case, Customer _customer);

        /// <summary>
        /// Level 1 and level 2 escalation use separate recipient lists.
        /// </summary>
        MessageContainer SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(Case _case);

        MessageContainer SendNotificationToEscalationLevel2RecipientsAboutCaseEscalation(Case _case);

        /// <summary>
        /// Tells the new owner of the case about the owner change.
        /// </summary>
        MessageContainer SendNotificationToCaseOwnerAboutOwnerChanged(Case _case);

        /// <summary>
        /// Informs the support teams of the case that its team changed.
        /// </summary>
        MessageContainer SendNotificationToSupportTeamsAboutSupportTeamChange(Case _case);

        /// <summary>
        /// Tells the responsible user that a task of the forward schedule of changes changed
        /// status.
        /// </summary>
        MessageContainer SendNotificationToResponsibleUserAboutFscTaskStatusChange(Task _task,
                                                                                   ForwardScheduleOfChanges _fsc,
                                                                                   User _responsible);

        /// <summary>
        /// Sent once the final task of the forward schedule of changes is processed.
        /// </summary>
        MessageContainer SendNotificationToResponsibleUserAboutLastFscTaskProcessed(ForwardScheduleOfChanges _fsc,
                                                                                    User _responsible);

        /// <summary>
        /// Sends a message from free values; the address fields are raw strings to be checked and
        /// transformed.
        /// </summary>
        MessageContainer SendFreeFormNotification(String _from,
                                                  String _to,
                                                  String _carbonCopy,
                                                  String _blindCarbonCopy,
                                                  String _subject,
                                                  String _body,
                                                  IList _attachmentList);

        /// <summary>
        /// Sends a ready-built message as is.
        /// </summary>
        void SendFreeFormNotification(MailMessage _message);

        /// <summary>
        /// Informs the processor that the request for change was accepted.
        /// </summary>
        MessageContainer SendNotificationToProcessorUserAboutRequestForChangeAccepted(RequestForChange _requestForChange);

        /// <summary>
        /// Informs the newly set processor of the request for change.
        /// </summary>
        MessageContainer SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(
            RequestForChange _requestForChange);

        /// <summary>
        /// Informs the processor that the change was accepted.
        /// </summary>
        MessageContainer SendNotificationToProcessorUserAboutChangeAccepted(Change _change);

        /// <summary>
        /// Informs the newly set processor of the change.
        /// </summary>
        MessageContainer SendNotificationToProcessorUserAboutChangeProcessorUserSet(
            Change _change);

        /// <summary>
        /// Mails the user a password, addressed with the given salutation.
        /// </summary>
        MessageContainer SendRequestedPassword(User _user, String _salutation);

        /// <summary>
        /// Also notifies the given substitutes of the new responsible.
        /// </summary>
        MessageContainer SendNotificationToResponsibleAboutEightDReportResponsibleChange(
            EightDReport _eightDReport,
            IList _userSubstitutes);

        /// <summary>
        /// Sends the escalation to the given manager list.
        /// </summary>
        MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeEscalation(
            RequestForChange _requestForChange,
            IList _users);

        /// <summary>
        /// Sends the creation notice to the given manager list.
        /// </summary>
        MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(
            RequestForChange _requestForChange,
            IList _rfcManagerUserList);

        /// <summary>
        /// Invites the customer to a survey on the case.
        /// </summary>
        MessageContainer SendNotificationToCustomerAboutSurvey(Case _case, Customer _customer);

        /// <summary>
        /// Send notification to customer to participate a poll.
        /// </summary>
        /// <param name="_casePoll"><see cref ="CasePoll"/></param>
        /// <param name="_addresses">Customer email addresses.</param>
        MessageContainer SendNotificationAboutCasePoll(CasePoll _casePoll, IList _addresses);

        /// <summary>
        /// Informs the problem owner that the external status changed.
        /// </summary>
        MessageContainer SendNotificationToProblemOwnerAboutExternalStatusChange(Problem _problem);

        /// <summary>
        /// Notification to customer about added caseNote.
        /// </summary>
        /// <param name="_caseNote"><see cref="CaseNote"/></param>
        /// <param name="_customer"><see cref="Customer"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToCustomerAboutAddedCaseNote(CaseNote _caseNote, Customer _customer);

        /// <summary>
        /// Sends the notification user registration confirmation.
        /// </summary>
        /// <param name="_user">_user</param>
        MessageContainer SendNotificationUserRegistrationConfirmation(User _user);


        /// <summary>
        /// Notification to customer for Business Associate about created case.
        /// </summary>
        /// <param name="_case"><see cref="Case"/></param>
        /// <param name="_businessAssociate"><see cref="Customer"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToBusinessAssociateAboutCreatedCase(
            Case _case, Customer _businessAssociate);

        /// <summary>
        /// Notification to customer for Business Associate about closed case.
        /// </summary>
        /// <param name="_case"><see cref="Case"/></param>
        /// <param name="_businessAssociate"><see cref="Customer"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToBusinessAssociateAboutClosedCase(
            Case _case, Customer _businessAssociate);

		/// <summary>
		/// This method is to send notifications about the license statistic.
		/// </summary>
		/// <param name="_param">Object of <see cref="LicenseStatisticCommunicationManagerParam"/>.</param>
		/// <returns>MessageContainer</returns>
		MessageContainer SendNotificationLicenseStatistic(LicenseStatisticCommunicationManagerParam _param);

        /// <summary>
        /// Informs both the measure responsible and the report responsible, each with their own
        /// substitutes.
        /// </summary>
        MessageContainer SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(
            EightDReportMeasure _currentMeasure,
            IList _measureResponsibleSubstitutes,
            IList _eightDReportResponsibleSubstitutes);

        /// <summary>
        /// Notification to customer about added caseSolution.
        /// </summary>
        /// <param name="_caseSolution"><see cref="CaseSolution"/></param>
        /// <param name="_customer"><see cref="Customer"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToCustomerAboutAddedCaseSolution(CaseSolution _caseSolution, Customer _customer);

		/// <summary>
		/// Warns the responsible user of the agreement that it is about to expire.
		/// </summary>
		MessageContainer SendNotificationToSlaResponsibleAboutExpiringSla( ServiceLevelAgreementUser _slaUser );

        /// <summary>
        /// Informs the case's support teams of new cases, added notes and overdue cases.
        /// </summary>
        MessageContainer SendNotificationToSupportTeamsAboutCaseCreation(Case _case);        
        MessageContainer SendNotificationToSupportTeamsAboutCaseNoteAdded(CaseNote _caseNote);
        MessageContainer SendNotificationToSupportTeamsAboutCaseOverdue(Case _case);

        /// <summary>
        /// Notification to support teams about added CaseAttachment.
        /// </summary>
        /// <param name="_caseAttachment"><see cref="CalsaVel.Domain.CaseAttachment"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToSupportTeamsAboutAttachmentAdded(CaseAttachment _caseAttachment);

        /// <summary>
        /// Notification to support teams about added CaseSolution.
        /// </summary>
        /// <param name="_caseSolution"><see cref="CaseSolution"/></param>
        /// <returns><see cref="MessageContainer"/>True when messages sent to at least one receiver and there is no exception occurered.</returns>
        MessageContainer SendNotificationToSupportTeamsAboutCaseSolutionAdded(CaseSolution _caseSolution);        

        /// <summary>
        /// This method is to retrieve the default sender mail address.
        /// </summary>
        /// <returns> MailAddress</returns>
        MailAddress GetDefaultSenderMailAddress();

        /// <summary>
        /// This method is to retrieve the default sender address.
        /// </summary>
        /// <returns> MailAddress</returns>
        string GetDefaultSenderAddress();
    }
}
