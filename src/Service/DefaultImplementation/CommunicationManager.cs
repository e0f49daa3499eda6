/*
 * Routes the support system's notifications to mail, SMS and web-service helpers. Most methods
 * pass straight through to the mail helper. The rest first decide who should get a message by case
 * type, communication mode, privacy, email flags, empty addresses and whether the recipient made
 * the last change. They return the helper's MessageContainer, or null when nothing was sent. Where
 * both customer and business associate qualify, both are mailed and the associate's container is
 * returned. Free-form sending wraps mail failures in SendNotificationException, and unsupported
 * channels throw.
 */
using System;
using System.Web;
using System.Collections;
using System.Net.Mail;

using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Service;
using CalsaVel.Support;


namespace CalsaVel.Service.DefaultImplementation
{
    public class CommunicationManager : ICommunicationManager
    {
        #region Properties

        /// <summary>
        /// Only sendCaseCloseMails is read here, as a global switch for closure mails.
        /// </summary>
        private IGlobalSettings globalSettings;
        public IGlobalSettings GlobalSettings { set { globalSettings = value; } }

        /// <summary>
        /// Used for tickets in an external system built from problem notes and forward schedules of
        /// changes.
        /// </summary>
        private ICommunicationManagerWebServiceSupport communicationManagerWebServiceSupport;
        public ICommunicationManagerWebServiceSupport CommunicationManagerWebServiceSupport { set { communicationManagerWebServiceSupport = value; } }

        /// <summary>
        /// Protected, so subclasses can reuse it; nearly every notification goes through this
        /// helper.
        /// </summary>
        protected ICommunicationManagerMailSupport communicationManagerMailSupport;
        public ICommunicationManagerMailSupport CommunicationManagerMailSupport { set { communicationManagerMailSupport = value; } }

        /// <summary>
        /// Used only by the SMS overload of SendFreeFormNotification.
        /// </summary>
        private ICommunicationManagerSmsSupport communicationManagerSmsSupport;
        public ICommunicationManagerSmsSupport CommunicationManagerSmsSupport { set { communicationManagerSmsSupport = value; } }

        /// <summary>
        /// Supplies the address lists of case solvers and of user substitutes that some
        /// notifications are sent to.
        /// </summary>
        protected IMailAddressDAO mailAddressDAO;
        public IMailAddressDAO MailAddressDAO { set { mailAddressDAO = value; } }

        /// <summary>
        /// Its OriginalUser is read when a problem closure is mailed to the creator's substitutes.
        /// </summary>
        protected IUserContextManager userContextManager;
        public IUserContextManager UserContextManager { set { userContextManager = value; } }

        protected IMessageManager messageManager;
        public IMessageManager MessageManager { set { messageManager = value; } }

        #endregion

        #region methods

        public MessageContainer SendNotificationToSupportTeamsAboutImportantCaseUpdate(Case _case)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutCaseCreation(_case);
        }

        public virtual MessageContainer SendNotificationToSupportTeamsAboutCaseOverdue(Case _case)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutCaseOverdue(_case);
        }

        public MessageContainer SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(Case _case)
        {
            MessageContainer message = null;

            // Categories with email notification turned off get no escalation mail, and the method
            // returns null without calling the helper.
            if (_case.supportCategory.sendEmailNotification)
            {
                message = communicationManagerMailSupport.SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(_case);
            }

            return message;
        }

        public MessageContainer SendNotificationToEscalationLevel2RecipientsAboutCaseEscalation(Case _case)
        {
            MessageContainer message = null;

            if (_case.supportCategory.sendEmailNotification)
            {
                message = communicationManagerMailSupport.SendNotificationToEscalationLevel2RecipientsAboutCaseEscalation(_case);
            }

            return message;
        }

        public MessageContainer SendNotificationToCaseOwnerAboutOwnerChanged(Case _case)
        {
            return communicationManagerMailSupport.SendNotificationToCaseOwnerAboutOwnerChanged(_case);
        }

        public MessageContainer SendNotificationToSupportTeamsAboutSupportTeamChange(Case _case)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutSupportTeamChange(_case);
        }

        public MessageContainer SendNotificationToSupportTeamsAboutAddedCaseNote(CaseNote _caseNote)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutCaseNoteAdded(_caseNote);
        }

        public MessageContainer SendNotificationToSupportTeamsAboutAddedCaseAttachment(CaseAttachment _caseAttachment)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutAttachmentAdded(_caseAttachment);
        }

        public MessageContainer SendNotificationToSupportTeamsAboutAddedCaseSolution(CaseSolution _caseSolution)
        {
            return communicationManagerMailSupport.SendNotificationToSupportTeamsAboutCaseSolutionAdded(_caseSolution);
        }

        /// <summary>
        /// Send notification about case poll to solver (if available) and the creator of the incident.
        /// </summary>
        /// 
        /// <param name="_casePoll">case poll</param>
        /// <returns>message container</returns>
        public MessageContainer SendNotificationAboutCasePoll(CasePoll _casePoll)
        {
            // The recipient list comes from an overridable method, so subclasses can change who is
            // polled without touching the sending logic.
            IList recipientList = GetRecipientListForNotificationAboutCasePoll(_casePoll);

            // An empty list sends nothing and returns null.
            if (recipientList.Count > 0)
            {
                return communicationManagerMailSupport.SendNotificationAboutCasePoll(_casePoll, recipientList);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns mail addresses of the users who solved the case and email address of first-level escalation.
        /// </summary>
        /// 
        /// <param name="_casePoll">case poll</param>
        /// <returns>recipient list</returns>
        protected virtual IList GetRecipientListForNotificationAboutCasePoll(CasePoll _casePoll)
        {
            // Solver addresses from the data access object form the base list, and the escalation
            // addresses are appended to that same list, so it must accept Add.
            IList recipientList = mailAddressDAO.LoadMailAddressesOfUsersSolvedCase(_casePoll.supportCase);

            if (!_casePoll.supportCase.supportCategory.escalationLevel1RecipientList.Equals(String.Empty))
            {
                // Example: "first;second;;third" yields three entries, because RemoveEmptyEntries
                // drops the empty piece; entries are not trimmed, so "first; second" keeps the
                // leading space of " second".
                String[] escalationLevel1RecipientList = _casePoll.supportCase.supportCategory.escalationLevel1RecipientList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < escalationLevel1RecipientList.Length; i++)
                {
                    recipientList.Add(escalationLevel1RecipientList[i]);
                }
            }

            return recipientList;
        }

        /// <summary>
        /// Send notification about closed case to user who created the case.
        /// </summary>
        /// 
        /// <param name="_case">closed case</param>
        /// <returns>message container</returns>
        public MessageContainer SendNotificationAboutSupportCaseClosure(Case _case)
        {
            MessageContainer message = null;

            // With the global switch off, no closure mail of any kind is sent and null is
            // returned.
            if (globalSettings.sendCaseCloseMails)
            {
                // Incidents notify customer and/or associate depending on the communication mode;
                // problems notify the creator instead.
                if (_case.discriminator.Equals(Case.DISCRIMINATOR_INCIDENT))
                {
                    if(_case.communicationMode == (short)CaseCommunicationMode.OnlyCustomer || _case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate) { 
                        // Skipped for private cases, customers with notifications off or an empty
                        // email, and when the customer made the last change to the case.
                        if(!_case.isPrivate && _case.customer.emailNotification == true && !_case.customer.email.Equals(String.Empty) && !(_case.customer.Equals(_case.lastUser)))
                        {
                            message = communicationManagerMailSupport.SendNotificationToCustomerAboutClosedCase(_case, _case.customer);
                        }
                    }

                    // Checked after the customer branch, so in CustomerAndAssociate mode the
                    // associate's container replaces the customer's as the return value.
                    if(_case.customerAssociate != null && (_case.communicationMode == (short)CaseCommunicationMode.OnlyAssociate || _case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)) { 
                        if (!_case.isPrivate && _case.customerAssociate != null && _case.customerAssociate.emailNotification == true && !_case.customerAssociate.email.Equals(String.Empty) && !(_case.customerAssociate.Equals(_case.lastUser)))
                        {
                            message = communicationManagerMailSupport.SendNotificationToBusinessAssociateAboutClosedCase(_case, _case.customerAssociate);
                        }
                    }
                }
                else if (_case.discriminator.Equals(Problem.DISCRIMINATOR_PROBLEM) && !_case.createdByUser.Equals(_case.lastUser) && _case.createdByUser.emailNotification == true)
                {
                    // Reached only for problems whose creator has notifications on and did not
                    // make the last change; the creator's substitutes are copied on the mail.
                    IList substitutes = mailAddressDAO.LoadMailAddressesOfUserSubstitutesToNotify(_case.createdByUser);

                    // The original user of the current context is removed from the substitutes,
                    // after a null check, so that user is not copied on the mail.
                    if (userContextManager.OriginalUser != null && substitutes.Contains(userContextManager.OriginalUser.email))
                    {
                        substitutes.Remove(userContextManager.OriginalUser.email);
                    }
                    // Sent even when no substitutes remain.
                    message = communicationManagerMailSupport.SendNotificationToCreatorUserAboutClosedProblem(_case, _case.createdByUser, substitutes);                  
                }
            }

            return message;
        }

        public MessageContainer SendNotificationToCustomerAboutCreatedCase(Case _case, Boolean _outsideWorkinghours)
        {
            MessageContainer message = null;

                // Requires a category with customer notifications enabled; a case without a
                // category gets nothing and null is returned.
                if (_case.supportCategory != null
                    && _case.supportCategory.sendCustomerEmailNotifications)
                {
                    if (_case.communicationMode == (short)CaseCommunicationMode.OnlyCustomer || _case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)
                    {
                        // The outside-working-hours flag reaches only the customer mail; the
                        // associate mail is sent without it.
                        if (!_case.isPrivate && _case.customer.emailNotification == true && !_case.customer.email.Equals(String.Empty))
                        {
                            message = communicationManagerMailSupport.SendNotificationToCustomerAboutCreatedCase(_case, _case.customer, _outsideWorkinghours);
                        }
                    }

                    if (_case.communicationMode == (short)CaseCommunicationMode.OnlyAssociate || _case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)
                    {
                        // The associate branch runs on its own, so in CustomerAndAssociate mode
                        // both may be mailed and the associate's container is returned.
                        if (!_case.isPrivate && _case.customerAssociate != null && _case.customerAssociate.emailNotification == true && !_case.customerAssociate.email.Equals(String.Empty))
                        {
                            message = communicationManagerMailSupport.SendNotificationToBusinessAssociateAboutCreatedCase(_case, _case.customerAssociate);
                        }
                    }
                }

            return message;
        }

        public MessageContainer SendNotificationToCustomerAboutAddedCaseNote(CaseNote _caseNote)
        {
            MessageContainer message = null;

            // A note without a case returns null. Unlike creation, no emailNotification or privacy
            // check is made here; only the mode and a non-empty address decide.
            if (_caseNote.supportCase != null)
            {
                if (_caseNote.supportCase.communicationMode == (short)CaseCommunicationMode.OnlyCustomer || _caseNote.supportCase.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)
                {
                    if (!_caseNote.supportCase.customer.email.Equals(String.Empty))
                    {
                        message = communicationManagerMailSupport.SendNotificationToCustomerAboutAddedCaseNote(_caseNote, _caseNote.supportCase.customer);
                    }
                }

                if (_caseNote.supportCase.communicationMode == (short)CaseCommunicationMode.OnlyAssociate || _caseNote.supportCase.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)
                {
                    if (_caseNote.supportCase.customerAssociate != null && !_caseNote.supportCase.customerAssociate.email.Equals(String.Empty))
                    {
                        // The same helper method serves both recipients, called with the associate
                        // as the target.
                        message = communicationManagerMailSupport.SendNotificationToCustomerAboutAddedCaseNote(_caseNote, _caseNote.supportCase.customerAssociate);
                    }
                }
            }

            return message;
        }

        public MessageContainer SendNotificationToCustomerAboutAddedCaseSolution(CaseSolution _caseSolution)
        {
            MessageContainer message = null;

            // A solution without a case returns null without any mail.
            if (_caseSolution.supportCase != null)
            {

                if (CaseCommunicationMode.OnlyCustomer.Equals(_caseSolution.supportCase.communicationMode) || CaseCommunicationMode.CustomerAndAssociate.Equals(_caseSolution.supportCase.communicationMode))
                {                
                    // IsNullOrEmpty treats a null address the same as an empty one.
                    if (!String.IsNullOrEmpty(_caseSolution.supportCase.customer.email))
                    {
                        message = communicationManagerMailSupport.SendNotificationToCustomerAboutAddedCaseSolution(_caseSolution, _caseSolution.supportCase.customer);
                    }
                }

                if (CaseCommunicationMode.OnlyAssociate.Equals(_caseSolution.supportCase.communicationMode) || CaseCommunicationMode.CustomerAndAssociate.Equals(_caseSolution.supportCase.communicationMode))
                {
                    if (_caseSolution.supportCase.customerAssociate != null && !String.IsNullOrEmpty(_caseSolution.supportCase.customerAssociate.email))
                    {
                        message = communicationManagerMailSupport.SendNotificationToCustomerAboutAddedCaseSolution(_caseSolution, _caseSolution.supportCase.customerAssociate);
                    }
                }
            }

            return message;
        }

        public MessageContainer SendNotificationToCustomerAboutSurvey(Case _case)
        {
            MessageContainer message = null;

            // 0 = deactivated
            // -1 = as defined in the settings of the recipient
            // 1 = activated
            if (_case.SendPollMail.Equals(0))
            {
                // Value 0 ends the method before the category and recipient checks, whatever those
                // settings are.
                return message;
            }

            if (_case.supportCategory.sendSurveyEmailNotifications == true)
            {
                if (!_case.isPrivate)
                {
                    // Example: with SendPollMail -1 the customer is mailed only if their
                    // pollEmails flag is set; with 1 that flag is ignored. The address and mode
                    // checks apply either way.
                    if ((_case.SendPollMail.Equals(-1) && _case.customer.pollEmails) || _case.SendPollMail.Equals(1))
                    {
                        if (!_case.customer.email.Equals(String.Empty))
                        {
                            if ((_case.communicationMode == (short)CaseCommunicationMode.OnlyCustomer) || (_case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate))
                            {
                                message = communicationManagerMailSupport.SendNotificationToCustomerAboutSurvey(_case, _case.customer);
                            }
                        }
                    }
    
                    // Evaluated separately from the customer branch and needs an associate to be
                    // present; its container replaces the customer's when both are sent.
                    if ((_case.SendPollMail.Equals(-1) && _case.customerAssociate != null && _case.customerAssociate.pollEmails) || (_case.SendPollMail.Equals(1) && _case.customerAssociate != null))
                    {
                        if (!_case.customerAssociate.email.Equals(String.Empty) && ((_case.communicationMode == (short)CaseCommunicationMode.OnlyAssociate) || (_case.communicationMode == (short)CaseCommunicationMode.CustomerAndAssociate)))
                        {
                            message = communicationManagerMailSupport.SendNotificationToCustomerAboutSurvey(_case, _case.customerAssociate);
                        }
                    }
                }
            }

            return message;
        }

        public MessageContainer SendNotificationToSlaResponsibleAboutExpiringSla(ServiceLevelAgreementUser _slaUser)
        {
            MessageContainer message = null;

            // A null agreement user, an expiration mail already marked as sent, or notifications
            // turned off all lead to null without sending; the flag is not changed here.
            if (_slaUser != null && !_slaUser.ExpirationMailSent && _slaUser.User.emailNotification == true)
            {
                message = communicationManagerMailSupport.SendNotificationToSlaResponsibleAboutExpiringSla(_slaUser);
            }

            return message;
        }

        public MessageContainer SendNotificationToResponsibleUsersAboutFscTaskStatusChange(Task _task, Task _nextTask, ForwardScheduleOfChanges _fsc)
        {
            MessageContainer message = null;

            // With no next task nothing is sent and null is returned.
            if(_nextTask != null)
            {
                if (_nextTask.emailNotification == true)
                {
                    // The next task's user is told about the status change of the current task.
                    message = communicationManagerMailSupport.SendNotificationToResponsibleUserAboutFscTaskStatusChange(_task, _fsc, _nextTask.user);
                }
                if (_nextTask.smsNotification == true)
                {
                    throw new Exception("Not implemented SMS Notification for: SendNotificationToResponsibleUsersAboutTaskStatusChange");
                }

                //Send after every Task state change, if the Fsc is also configured this way
                if (_fsc.notifyAlways)
                {
                    //Ignore in time processed tasks, if configured
                    if (!_fsc.notifyOnlyOverdue || _task.dateEnd2 > _task.dateEnd)
                    {
                        // Example: with notifyAlways and notifyOnlyOverdue both set, a task whose
                        // dateEnd2 is a day later than dateEnd counts as late and the processor is
                        // mailed; one finished on time is skipped. The processor's container
                        // replaces the one for the next task's user.
                        if (_fsc.emailNotification == true)
                        {
                            message = communicationManagerMailSupport.SendNotificationToResponsibleUserAboutFscTaskStatusChange(_task, _fsc, _fsc.processorUser);
                        }
                        if (_fsc.smsNotification == true)
                        {
                            throw new Exception("Not implemented SMS Notification for: SendNotificationToResponsibleUsersAboutTaskStatusChange");
                        }
                    }
                }
            }

            return message;
        }

        public MessageContainer SendNotificationToResponsibleAboutLastFscTaskProcessed(ForwardScheduleOfChanges _fsc)
        {
            MessageContainer message = null;

            if (_fsc.emailNotification == true)
            {
                // The processor user of the schedule gets the mail only when its email flag is
                // set; otherwise null is returned.
                message = communicationManagerMailSupport.SendNotificationToResponsibleUserAboutLastFscTaskProcessed(_fsc, _fsc.processorUser);
            }
            if (_fsc.smsNotification == true)
            {
                throw new Exception("Not implemented SMS Notification for: SendNotificationToFSCResponsibleAboutLastTaskProcessed");
            }

            return message;
        }

        public void SendForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(ForwardScheduleOfChanges _forwardScheduleOfChanges, IList _tasks)
        {
            // Pass-through to the web-service helper, which creates the ticket and updates the
            // tasks' external ticket IDs.
            communicationManagerWebServiceSupport.CreateTicketFromForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(_forwardScheduleOfChanges, _tasks);
        }

        public void SendFreeFormNotification(MailMessage _mailMessage)
        {
            try
            {
                // Any exception from the mail helper is wrapped in SendNotificationException with
                // the original as inner exception, so callers need to catch only one type.
                communicationManagerMailSupport.SendFreeFormNotification(_mailMessage);
            }
            catch (Exception exception)
            {
                throw new SendNotificationException("Error while E-mail was sent", exception);
            }
        }

        public MessageContainer SendNotificationToProcessorUserAboutRequestForChangeAccepted(RequestForChange _requestForChange)
        {
            return communicationManagerMailSupport.SendNotificationToProcessorUserAboutRequestForChangeAccepted(_requestForChange);
        }

        public MessageContainer SendNotificationToProcessorUserAboutChangeAccepted(Change _change)
        {
            return communicationManagerMailSupport.SendNotificationToProcessorUserAboutChangeAccepted(_change);
        }

        public MessageContainer SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(RequestForChange _requestForChange)
        {
            return communicationManagerMailSupport.SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(_requestForChange);
        }

        public MessageContainer SendNotificationToProcessorUserAboutChangeProcessorUserSet(Change _change)
        {
            return communicationManagerMailSupport.SendNotificationToProcessorUserAboutChangeProcessorUserSet(_change);
        }

        public MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeEscalation(RequestForChange _requestForChange, IList _rfcManagerUserList)
        {
            return communicationManagerMailSupport.SendNotificationToRequestForChangeManagersAboutRequestForChangeEscalation(_requestForChange, _rfcManagerUserList);
        }

        public MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(RequestForChange _requestForChange, IList _rfcManagerUserList)
        {
            return communicationManagerMailSupport.SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(_requestForChange, _rfcManagerUserList);
        }

        public String CreateTicketFromProblemNoteAndReturnExternalTicketId(Problem _problem, CaseNote _note)
        {
            // Returns the external ticket ID produced by the web-service helper.
            return communicationManagerWebServiceSupport.CreateTicketFromProblemNoteAndReturnExternalTicketId(_problem, _note);
        }

        public void UpdateTicketFromProblemNote(Problem _problem, CaseNote _note)
        {
            communicationManagerWebServiceSupport.UpdateTicketFromProblemNote(_problem, _note);
        }

        public MessageContainer SendNotificationToProblemOwnerAboutExternalStatusChange(Problem _problem)
        {
            MessageContainer message = null;

            // Needs a problem with an owner whose email is not empty and whose notifications are
            // on; otherwise null without sending.
            if (_problem != null && _problem.ownerUser != null && !_problem.ownerUser.email.Equals(String.Empty) && _problem.ownerUser.emailNotification == true)
            {
                message = communicationManagerMailSupport.SendNotificationToProblemOwnerAboutExternalStatusChange(_problem);
            }
            
            return message;
        }

        public MessageContainer SendNotificationToResponsibleAboutEightDReportResponsibleChange(EightDReport _eightDReport)
        {
            // The substitutes of the report's responsible user are loaded and copied on the mail.
            IList substitutes = mailAddressDAO.LoadMailAddressesOfUserSubstitutesToNotify(_eightDReport.User);

            return communicationManagerMailSupport.SendNotificationToResponsibleAboutEightDReportResponsibleChange(_eightDReport, substitutes);
        }

        public MessageContainer SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(EightDReportMeasure _currentMeasure)
        {
            // Two separate substitute lists are loaded: one for the measure's user and one for the
            // user of the measure's report.
            IList measureSubstitutes = mailAddressDAO.LoadMailAddressesOfUserSubstitutesToNotify(_currentMeasure.User);
            IList eightDReportSubstitutes = mailAddressDAO.LoadMailAddressesOfUserSubstitutesToNotify(_currentMeasure.EightDReport.User);

            return communicationManagerMailSupport.SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(_currentMeasure, measureSubstitutes, eightDReportSubstitutes);
        }

        public void SendRequestedPassword(User _user, String _salutation)
        {
            // Sent only for a user with a current role that has a mandator; otherwise the method
            // does nothing and raises no error.
            if (_user.currentRole != null && _user.currentRole.mandator != null)
            {
                communicationManagerMailSupport.SendRequestedPassword(_user, _salutation);
            }
        }

        public MessageContainer SendNotificationUserRegistrationConfirmation(User _user)
        {
            MessageContainer message = communicationManagerMailSupport.SendNotificationUserRegistrationConfirmation(_user);
            return message;
        }

        public MessageContainer SendNotificationLicenseStatistic(LicenseStatisticCommunicationManagerParam _param)
        {
            MessageContainer message = communicationManagerMailSupport.SendNotificationLicenseStatistic(_param);
            return message;
        }

        public void ValidateAddressList(String _addressList)
        {
            // Example: "first; second ;;" gives "first" and " second ", the empty piece is
            // dropped, and each address is trimmed before it is checked.
            String[] addresses = _addressList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (String address in addresses)
            {
                String addr = address.Trim();
                if (!communicationManagerMailSupport.IsAddressValid(addr))
                {
                    // The first invalid address stops the loop, so any later addresses are not
                    // checked; the exception carries the trimmed address.
                    throw new AddressInvalidException(addr);
                }
            }
        }

        /// <summary>
        /// Sends a Free Form E-Mail to one or more recipients
        /// </summary>
        /// <param name="_communicationType">The Support Team Mail Adress will be used for Free Form Mails</param>
        public MessageContainer SendFreeFormNotification(CommunicationType _communicationType, String _from, String _to, String _carbonCopy, String _blindCarbonCopy, String _subject, String _body, IList _attachmentList)
        {
                MessageContainer message;

                // Only email is handled here; every other type throws before anything is sent.
                if (CommunicationType.Email == _communicationType)
                {
                    try
                    {
                        message = communicationManagerMailSupport.SendFreeFormNotification(_from, _to, _carbonCopy, _blindCarbonCopy, _subject, _body, _attachmentList);
                    }
                    catch (Exception exception)
                    {
                        // The mail helper's failures are wrapped the same way as in the
                        // MailMessage overload.
                        throw new SendNotificationException("Error while E-mail was sent", exception);
                    }
                }
                else
                {
                   throw new Exception("CommunicationType '"+_communicationType+"' not supported yet!");
                }

                return message;
        }

        public void SendFreeFormNotification(CommunicationType _communicationType, String _to, String _body)
        {
            // This overload handles SMS only, sending the text through the SMS helper; any other
            // type throws.
            if (_communicationType == CommunicationType.Sms)
            {
                communicationManagerSmsSupport.SendFreeFormNotification(_to, _body);
            }
            else
            {
                throw new Exception("CommunicationType '" + _communicationType + "' not supported yet!");
            }
        }
        #endregion
    }
}
