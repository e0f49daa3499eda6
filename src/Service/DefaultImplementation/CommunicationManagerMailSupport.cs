/*
 * Builds and sends the application's notification e-mails. Each notification method gets a
 * rendered subject and body for a template name, mandator and locale through
 * GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate, and CreateMailMessageFromContainer
 * turns that into an HTML MailMessage. The method then fills in sender and recipients with the
 * address helpers and passes the message to SendEmail, storing the result in the container's
 * messageSent flag. SendEmail applies the appSettings fallback recipient and test-mode rewriting,
 * then encodes the subject before SMTP delivery. Support-team mails first load candidate
 * recipients as DataTable rows and keep only those whose rights and user, category or mandator
 * mail settings allow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Data;
using log4net;
using System.Linq;
using System.Configuration;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CommunicationManagerMailSupport : ICommunicationManagerMailSupport
    {
        #region Constants
        /// <summary>
        /// Column aliases that FilterRecipientMailAddresses reads from each candidate recipient
        /// row: the user's setting for the case category, the user's general default, and the
        /// mandator's default. They are consulted in that order of preference, and each holds a
        /// textual true/false value or DBNull.
        /// </summary>
        public const string UserCategoryMailConfigurationColumnAlias = "userCategoryMailConfiguration";
        public const string UserDefaultMailConfigurationColumnAlias = "userDefaultMailConfiguration";
        public const string MandatorMailConfigurationColumnAlias = "mandatorMailConfiguration";

        /// <summary>
        /// Each right has a name and an alias. The names become keys of the rights mapping passed
        /// to MailAddressDAO, with the aliases as values. IsUserAllowedToAccessRight reads the
        /// alias back as a row column, so every name and alias pair here must stay in step with the
        /// columns that come back.
        /// </summary>
        private const string MailConfigurationCaseRightName = "MailConfiguration.Case";
        private const string MailConfigurationCaseRightAlias = "hasMailConfigurationCase";
        private const string MailConfigurationAdvancedRightName = "MailConfiguration.Advanced";
        private const string MailConfigurationAdvancedRightAlias = "hasMailConfigurationAdvanced";
        private const string CaseSendEmailInternalRightName = "Case.SendEmail.Internal";
        private const string CaseSendEmailInternalRightAlias = "hasCaseSendEmailInternal";
        #endregion 

        #region Spring injections
        /// <summary>
        /// Collaborators assigned from outside through these setters. The getters are protected, so
        /// only this class and subclasses read them. None of them is null-checked anywhere, so each
        /// must be set before any method that uses it runs.
        /// </summary>
        public CalsaVel.Support.IGlobalSettings GlobalSettings{ protected get; set; }
        public IMessageTemplateManager MessageTemplateManager { protected get; set; }
        public IUserContextManager UserContextManager { protected get; set; }
        public IMailAddressDAO MailAddressDAO { protected get; set; }
        public IEmailTemplateManager EmailTemplateManager { protected get; set; }
        public IEmailConfigurationEntryManager EmailConfigurationEntryManager { protected get; set; }
        public IMandatorManager MandatorManager { protected get; set; }
        #endregion

        /// <summary>
        /// Logger shared by all instances. It records delivered and skipped mails, malformed
        /// addresses, and fallbacks to the global sender address.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CommunicationManagerMailSupport));

        /// <summary>
        /// These three properties each build a fresh name-to-alias pair from the constants. The
        /// pairs are in the form that AddRightToDictionary, IsUserAllowedToAccessRight and
        /// FilterRecipientMailAddresses take.
        /// </summary>
        private KeyValuePair<string, string> CaseSendEmailInternalRightMapping
        {
            get { return new KeyValuePair<string, string>(CaseSendEmailInternalRightName, CaseSendEmailInternalRightAlias); }
        }

        private KeyValuePair<string, string> MailConfigurationCaseRightMapping
        {
            get { return new KeyValuePair<string, string>(MailConfigurationCaseRightName, MailConfigurationCaseRightAlias); }
        }

        private KeyValuePair<string, string> MailConfigurationAdvancedRightMapping
        {
            get { return new KeyValuePair<string, string>(MailConfigurationAdvancedRightName, MailConfigurationAdvancedRightAlias); }
        }

        #region Public methods

        #region Mail address handling

        /// <summary>
        /// Checks an address in two steps. First it takes off an optional leading quoted display
        /// name, which must not be blank. Then it tests what remains against a simple address
        /// pattern. It returns true or false and never throws for a non-null input.
        /// </summary>
        public bool IsAddressValid(string _rawAddress)
        {
            string mailAddress = _rawAddress.Trim();

            // Recognises input of the form "Name" followed by an address. Group 1 is the text
            // inside the quotes (it may be empty), and group 2 is everything after the closing
            // quote.
            Regex regEx = new Regex(@"^""([^""]*)""(.*)$");
            Match match = regEx.Match(_rawAddress);
            if (match.Success && match.Groups.Count == 3) 
            {
                string displayName = match.Groups[1].Value.Trim();
                mailAddress = match.Groups[2].Value.Trim();

                if (displayName == null || displayName.Length == 0) 
                {
                    return false;
                }
            }

            regEx = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            match = regEx.Match(mailAddress);
            return match.Success;
        }
        
        /// <summary>
        /// Uses the full parse in TransformMailAddress and returns only its display name. Malformed
        /// input throws there, so this method is not a validity check.
        /// </summary>
        public string TransformAddressDisplayName(string _rawAddress)
        {
            return TransformMailAddress(_rawAddress).DisplayName;
        }

        /// <summary>
        /// Returns just the address part of TransformMailAddress's result, without any display
        /// name. It throws on malformed input in the same way.
        /// </summary>
        public string TransformAddress(string _rawAddress)
        {
            return TransformMailAddress(_rawAddress).Address;
        }
        #endregion

        #region Hilfsmethoden
        /// <summary>
        /// Renders the named template through MessageTemplateManager. On any failure it mails an
        /// HTML error report (message, exception text and stack trace) to the addresses in
        /// GlobalSettings.errorEmail, logs it, and rethrows. Callers therefore only ever get a
        /// container back on success.
        /// </summary>
        protected MessageContainer GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(Mandator _mandator, string _emailTemplateName, Locale _locale, object _templateData)
        {
            MessageContainer messageContainer;
            try
            {
                messageContainer = MessageTemplateManager.GetMessage(_mandator, _emailTemplateName, _locale, _templateData);
            }
            catch (Exception ex)
            {
                // The failure text names the template, mandator id and locale id. Both _mandator
                // and _locale must be non-null here, or building this text throws instead.
                string message = "Message for EmailTemplate '" + _emailTemplateName + "', Mandator '" + _mandator.boMandatorId +
                                 "' and Locale '" + _locale.boLocaleId + "' was not found!";
                MailMessage mailMessage = new MailMessage();
                mailMessage.IsBodyHtml = true;
                mailMessage.Subject = "Error getting EmailTemplate '" + _emailTemplateName + "'";
                mailMessage.Body = message + "<br>Error: " + ex.Message + "<br>" + ex.StackTrace;
                // The error report uses the mandator or global default sender, because the
                // template that would set a sender could not be loaded.
                mailMessage.From = GetDefaultSenderMailAddress();
                mailMessage.To.Add(TransformMailAddresses(GlobalSettings.errorEmail));
                // Goes through the normal SendEmail path, so fallback and test-mode rules apply to
                // this report too. If sending it throws, that exception leaves this method in
                // place of the original one.
                SendEmail(mailMessage);
                log.Error(message);
                // The bare throw rethrows the original template exception with its stack trace
                // intact.
                throw;
            }
            return messageContainer;
        }

        public string TransformMailAddresses(string _rawAddresses)
        {
            string addressString = string.Empty;
            foreach (string address in _rawAddresses.Split(new char[] {';'}))
            {
                // Only pieces that are exactly empty are skipped, so a trailing ';' is harmless. A
                // piece made only of blanks is still passed to TransformMailAddress.
                if (!string.IsNullOrEmpty(address))
                {
                    if (!string.IsNullOrEmpty(addressString))
                    {
                        addressString += ", ";
                    }
                    // The first kept entry is added without a separator, and every later one is
                    // preceded by ", ". An input with nothing but separators gives an empty
                    // string.
                    addressString += TransformMailAddress(address).Address;
                }
            }
            return addressString;
        }

        /// <summary>
        /// Parses one address, keeping a quoted display name when present. Input is trimmed first.
        /// A FormatException from MailAddress is logged and rethrown, and other exception types
        /// pass through unlogged.
        /// </summary>
        public MailAddress TransformMailAddress(string _rawAddress)
        {
            _rawAddress = _rawAddress.Trim();

            MailAddress address;

            Regex regEx = new Regex("^\"([^\"]+)\"(.*)$");
            Match match = regEx.Match(_rawAddress);
            try
            {
                // match.Length is the length of the matched text. It is 0 when there is no match
                // and at least 3 for any match (two quotes and one name character). So this branch
                // runs exactly when the quoted-name pattern matched.
                if (match.Length >= 3)
                {
                    address = new MailAddress(match.Groups[2].Value.Trim(), match.Groups[1].Value.Trim());
                }
                else // Most likely not a RFC-conform mailadress with DisplayName
                {
                    address = new MailAddress(_rawAddress);
                }
            }
            catch (FormatException e)
            {
                // The log records the raw, trimmed input so the offending address can be found.
                // The rethrow keeps the caller's error handling unchanged.
                log.Error("Provided e-mail address is malformed: " + _rawAddress, e);
                throw;
            }
            return address;
        }

        /// <summary>
        /// Converts the MessageContainer into a .NET MailMessage to be sent
        /// </summary>
        /// <param name="_messageContainer"></param>
        /// <returns></returns>
        protected MailMessage CreateMailMessageFromContainer(MessageContainer _messageContainer)
        {
            MailMessage mailMessage;
            // A subject of only blanks is rejected, and a null subject throws on Trim before this
            // check. The body is not checked and may be empty. The untrimmed subject is kept as it
            // is.
            if (!string.IsNullOrEmpty(_messageContainer.subject.Trim()))
            {
                mailMessage = new MailMessage();
                mailMessage.IsBodyHtml = true;
                mailMessage.Subject = _messageContainer.subject;
                mailMessage.Body = _messageContainer.body;
            }
            else
            {
                throw new Exception("Mail message with empty subject can not be sent!");
            }
            return mailMessage;
        }
        #endregion

        #region Hilfsmethoden


        #region Mail Provider

        /// <summary>
        /// Sends the given mail message via the configured smtp server
        /// </summary>
        /// <param name="_mailContainer">Mail message</param>
        /// <returns>true if the message was delivered</returns>
        protected bool SendEmail(MailMessage _mailContainer)
        {
            // Carries the readable subject for log and error texts. SendEmail later replaces the
            // message subject with its encoded form, and this copy is updated only when test mode
            // adds the prefix.
            bool emailSent = false;
            string smtpServer = string.Empty;
            string subject = _mailContainer.Subject;
            try
            {
                bool sendMail = true;

                smtpServer = GlobalSettings.smtpServer;
                SmtpClient smtpClient = new SmtpClient(smtpServer);
                // The timeout is in milliseconds, so a single Send may block for up to 500
                // seconds.
                smtpClient.Timeout = 500000;

                // A message with no To, CC or Bcc address goes to the fallbackEmailRecipient
                // setting, if that is set. Otherwise it is marked to be skipped, and the method
                // still goes on to validate the test-mode settings.
                if ((_mailContainer.To.Count == 0 && _mailContainer.CC.Count == 0 && _mailContainer.Bcc.Count == 0))
                {
                    if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["fallbackEmailRecipient"]))
                    {
                        sendMail = false;
                    }
                    else
                    {
                        _mailContainer.To.Add(TransformMailAddresses(ConfigurationManager.AppSettings["fallbackEmailRecipient"]));
                    }
                }

                // testMode is mandatory even outside testing. A missing key throws, and the catch
                // below wraps that throw in a SendNotificationException like any delivery failure.
                if (ConfigurationManager.AppSettings["testMode"] == null)
                {
                    throw new Exception("testMode must be explicit specified in Configuration! Please add <add key=\"testMode\" value=<choose true or false>/> to <appSettings>.");
                }
                // Convert.ToBoolean accepts only true or false, in any letter case. Any other
                // value throws a FormatException that is wrapped in the same way.
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["testMode"]))
                {
                    if (ConfigurationManager.AppSettings["testModeEmailRecipient"] == null)
                    {
                        throw new Exception("testModeEmailRecipient must be explicit specified in Configuration, when testMode is true! Please add <add key=\"testModeEmailRecipient\" value=<choose emailaddress>/> to <appSettings>.");
                    }

                    // Matches the separator to the body type so the injected header block renders
                    // correctly in both HTML and plain-text mails.
                    string linebreak = _mailContainer.IsBodyHtml ? "<br />" : Environment.NewLine;
                    // The original recipients, sender and subject are captured as text before the
                    // address lists are cleared below. Each collection prints as its
                    // comma-separated addresses, so a fallback recipient added above appears here
                    // as the original To.
                    string[] headerLines = new[]
                                {
                                    "[Original Mail Headers]",
                                    "Original To: " + _mailContainer.To,
                                    "Original CC: " + _mailContainer.CC,
                                    "Original Bcc: " + _mailContainer.Bcc,
                                    "Original sender: " + _mailContainer.From,
                                    "Old subject: " + _mailContainer.Subject,
                                };

                    // All three lists are cleared, so in test mode no CC or Bcc recipient is
                    // reached. Only the configured test address receives the mail.
                    _mailContainer.To.Clear();
                    _mailContainer.CC.Clear();
                    _mailContainer.Bcc.Clear();
                    var testModeEmailRecipient = ConfigurationManager.AppSettings["testModeEmailRecipient"];
                    // The setting may use ';' between addresses, but MailAddressCollection.Add
                    // expects ',', so the separators are swapped. The entries are not passed
                    // through TransformMailAddress.
                    _mailContainer.To.Add(testModeEmailRecipient.Replace(';', ','));

                    var applicationNamePrefix = "[" + GlobalSettings.applicationName + "] ";
                    // The prefix is added only once, so a message already carrying "[AppName] "
                    // does not get it twice.
                    if (!_mailContainer.Subject.StartsWith(applicationNamePrefix))
                    {
                        _mailContainer.Subject = applicationNamePrefix + _mailContainer.Subject;
                        subject = _mailContainer.Subject;
                    }
                    // The resulting body begins with the header lines, then "[Email Body]" and an
                    // empty line, then the original body. In an HTML mail, for example, the
                    // separator between these parts is "<br />".
                    _mailContainer.Body = string.Join(linebreak, headerLines) + linebreak + "[Email Body]" + linebreak + linebreak + _mailContainer.Body;

                    log.Debug("Email headers were modified due to testMode: " + string.Join(Environment.NewLine, headerLines));
                }
                // try to get rid of smtp server error "550 DATA command not accepted due to a lack of properly formatted RFC822 data"
                // this seems to be caused by non RFC2047 conform subject lines that contain non-ascii characters
                _mailContainer = ConvertMailSubjectRfc2047Conform(_mailContainer);

                // sendMail is false only when the message had no recipients and no fallback was
                // configured. Test mode does not change that outcome, because the check ran before
                // the recipients were rewritten.
                if (sendMail)
                {
                    smtpClient.Send(_mailContainer);

                    emailSent = true;

                    log.Info("An email message was successfully delivered "
                        + "To: ["
                        + _mailContainer.To
                        + "] Bcc: ["
                        + _mailContainer.Bcc
                        + "] Cc: ["
                        + _mailContainer.CC
                        + "] From: ["
                        + _mailContainer.From
                        + "] SmtpServer: [" 
                        + smtpServer
                        + "] with the following subject: ["
                        + subject
                        + "].");
                }
                else
                {
                    log.Warn("Skipped delivery of email message cause there was no recipient address and fallbackEmailRecipient is not defined in Configuration "
                        + "with with the following subject: ["
                        + subject
                        + "].");
                }

            }
            catch (Exception ex)
            {
                // Every failure in this method reaches the caller as a SendNotificationException
                // with the current recipients, sender, server and readable subject. That includes
                // the configuration checks, address parsing and the SMTP call itself. It is never
                // reported as a false result.
                throw new SendNotificationException(
                    "Sending smtp mail failed. "
                    + "To: ["
                    + _mailContainer.To
                    + "] Bcc: ["
                    + _mailContainer.Bcc
                    + "] Cc: ["
                    + _mailContainer.CC
                    + "] From: ["
                    + _mailContainer.From
                    + "] SmtpServer: [" 
                    + smtpServer
                    + "] with the following subject: ["
                    + subject
                    + "]"
                    , ex
                    );
            }
            // True only after a successful Send. False means delivery was deliberately skipped for
            // lack of any recipient.
            return emailSent;
        }
        #endregion

        #region Sender-Adresse aus der Kategorie oder default holen

        public MailAddress GetSenderAddressFromCategory(SupportCategory _category)
        {
            string[] adresseArray = _category.emailSenderAddress.Split(new char[]{';'});
            MailAddress mailAddress;
            
            if (adresseArray.Length > 0 && !adresseArray[0].Equals(string.Empty))
            {
                mailAddress = TransformMailAddress(adresseArray[0]);
            }
            else
            {
                mailAddress = GetDefaultSenderMailAddress();
            }
            return mailAddress;

        }
        #endregion

        #region Methods for notifications

        #region Urgent notifications that belong to some high-level user tasks

        /// <summary>
        /// The creator receives the mail only with a non-empty address and notifications enabled.
        /// Each non-empty substitute address goes to Bcc. The template is rendered in the creator's
        /// locale, and if no address qualifies, SendEmail's fallback rules decide.
        /// </summary>
        public MessageContainer SendNotificationToCreatorUserAboutClosedProblem(Case _case, User _creator, IList _substituteAddresses)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "problem.close", _creator.locale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);

            if (!_creator.email.Equals(string.Empty) && _creator.emailNotification)
            {
                mailMessage.To.Add(TransformMailAddresses(_creator.email));
            }

            // Each list item is converted with Convert.ToString, so items that are not strings
            // become their text form. Only items whose text is exactly empty are skipped.
            for (int i = 0; i < _substituteAddresses.Count; i++)
            {
                string strEmailAddress = Convert.ToString(_substituteAddresses[i]);
                if (!strEmailAddress.Equals(string.Empty))
                {
                    mailMessage.Bcc.Add(TransformMailAddresses(strEmailAddress));
                }
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Renders in the case's support locale. The business associate is added only with a
        /// non-empty address and notifications enabled, which mirrors the customer closed-case mail
        /// below.
        /// </summary>
        public MessageContainer SendNotificationToBusinessAssociateAboutClosedCase(Case _case, Customer _businessAssociate)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.close.businessassociate", _case.supportLocale, _case);
            
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);

            if (!_businessAssociate.email.Equals(string.Empty) && _businessAssociate.emailNotification)
            {
                mailMessage.To.Add(TransformMailAddresses(_businessAssociate.email));
            }
            
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Picks one of two template names depending on whether the case was created outside
        /// working hours. Unlike the closed-case mail, the customer is added without checking the
        /// address or the notification flag.
        /// </summary>
        public MessageContainer SendNotificationToCustomerAboutCreatedCase(Case _case, Customer _customer, bool _outsideWorkingHours)
        {
            string _className = "incident.create.external";
                 
            if (_outsideWorkingHours)
            {
                _className = "incident.create.external.outsideworkinghours";
            }

            // Every template lookup uses the mandator of the case's support category, so that
            // category must be set and carry a mandator.
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, _className, _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);
            mailMessage.To.Add(TransformMailAddresses(_customer.email));
            
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        public MessageContainer SendNotificationToCustomerAboutClosedCase(Case _case, Customer _customer)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.close", _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);

            if (!_customer.email.Equals(string.Empty) && _customer.emailNotification)
            {
                mailMessage.To.Add(TransformMailAddresses(_customer.email));
            }
            
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The business associate is added without the notification-flag check that the closed-case
        /// mail applies.
        /// </summary>
        public MessageContainer SendNotificationToBusinessAssociateAboutCreatedCase(Case _case, Customer _businessAssociate)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.create.businessassociate", _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);
            mailMessage.To.Add(TransformMailAddresses(_businessAssociate.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The survey mail goes to the customer's address unconditionally, with the case itself as
        /// template data.
        /// </summary>
        public MessageContainer SendNotificationToCustomerAboutSurvey(Case _case, Customer _customer)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.poll", _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);
            mailMessage.To.Add(TransformMailAddresses(_customer.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The template is rendered and the message built before the recipient list is checked. A
        /// missing template therefore still raises the error report and exception even when nobody
        /// would be notified.
        /// </summary>
        public MessageContainer SendNotificationToEscalationLevel1RecipientsAboutCaseEscalation(Case _case)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.escalate.tolevel.1", _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);
 
            if (!_case.supportCategory.escalationLevel1RecipientList.Equals(string.Empty))
            {
                log.Debug("escalationLevel1RecipientList for the support category: " + _case.supportCategory.Id + " is " + _case.supportCategory.escalationLevel1RecipientList);
                mailMessage.To.Add(TransformMailAddresses(_case.supportCategory.escalationLevel1RecipientList));

                messageContainer.messageSent = SendEmail(mailMessage);
                return messageContainer;
            }
            // An empty level-1 list sends nothing and returns null instead of a container, so
            // callers must handle null.
            return null;
        }

        /// <summary>
        /// Same flow as the level-1 escalation, but with the level-2 template and recipient list.
        /// It also returns null when that list is empty.
        /// </summary>
        public MessageContainer SendNotificationToEscalationLevel2RecipientsAboutCaseEscalation(Case _case)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.escalate.tolevel.2", _case.supportLocale, _case);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_case.supportCategory);

            if (!_case.supportCategory.escalationLevel2RecipientList.Equals(string.Empty))
            {
                log.Debug("escalationLevel2RecipientList for the support category: " + _case.supportCategory.Id + " is " + _case.supportCategory.escalationLevel2RecipientList);
                mailMessage.To.Add(TransformMailAddresses(_case.supportCategory.escalationLevel2RecipientList));

                messageContainer.messageSent = SendEmail(mailMessage);
                return messageContainer;
            }
            return null;
        }

        /// <summary>
        /// The note, not its case, is the template data. Mandator, locale and sender still come
        /// from the note's case and category.
        /// </summary>
        public MessageContainer SendNotificationToCustomerAboutAddedCaseNote(CaseNote _caseNote, Customer _customer)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_caseNote.supportCase.supportCategory.mandator, "incident.comment.external", _caseNote.supportCase.supportLocale, _caseNote);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_caseNote.supportCase.supportCategory);
            mailMessage.To.Add(TransformMailAddresses(_customer.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The solution object is the template data. Routing otherwise matches the added-note mail.
        /// </summary>
        public MessageContainer SendNotificationToCustomerAboutAddedCaseSolution(CaseSolution _caseSolution, Customer _customer)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_caseSolution.supportCase.supportCategory.mandator, "incident.solution.external", _caseSolution.supportCase.supportLocale, _caseSolution);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_caseSolution.supportCase.supportCategory);
            mailMessage.To.Add(TransformMailAddresses(_customer.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }


        /// <summary>
        /// Rendered for the mandator of the agreement in the responsible user's own locale. The
        /// sender is the current user's mandator default rather than a category address.
        /// </summary>
        public MessageContainer SendNotificationToSlaResponsibleAboutExpiringSla(ServiceLevelAgreementUser _slaUser)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_slaUser.ServiceLevelAgreement.Mandator, "SLA.Expire", _slaUser.User.locale, _slaUser);

            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_slaUser.User.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Any failure in the whole build-and-send chain reaches the caller wrapped in a
        /// SendNotificationException. That includes an exception that is already a
        /// SendNotificationException.
        /// </summary>
        public MessageContainer SendNotificationToProblemOwnerAboutExternalStatusChange(Problem _problem)
        {
            MessageContainer messageContainer;
            try
            {
                messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_problem.supportCategory.mandator, "problem.externalLastStatus", _problem.ownerUser.locale, _problem);
                MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
                mailMessage.From = GetSenderAddressFromCategory(_problem.supportCategory);
                mailMessage.To.Add(TransformMailAddresses(_problem.ownerUser.email));

                messageContainer.messageSent = SendEmail(mailMessage);
            }
            catch (Exception ex)
            {
                throw new SendNotificationException("Error while email was sent!", ex);
            }
            return messageContainer;
        }

        /// <summary>
        /// Only complete and cancelled tasks map to a template. Any other status leaves the name
        /// empty, and that empty name is passed to the template lookup as it is.
        /// </summary>
        public MessageContainer SendNotificationToResponsibleUserAboutFscTaskStatusChange(Task _task, ForwardScheduleOfChanges _fsc, User _responsible)
        {
            string _className = string.Empty;

            switch (_task.status)
            {
                case TaskStatus.complete:
                    _className = "forwardscheduleofchanges.task.completed";
                    break;
                case TaskStatus.cancelled:
                    _className = "forwardscheduleofchanges.task.failed";
                    break;
            }

            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_fsc.mandator, _className, _responsible.locale, _fsc);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_responsible.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The request-for-change and change mails below share one shape. Each renders the named
        /// template in the processor user's locale, sends from the default sender, and addresses
        /// the processor user unconditionally.
        /// </summary>
        public MessageContainer SendNotificationToProcessorUserAboutRequestForChangeAccepted(RequestForChange _requestForChange)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_requestForChange.mandator, "RequestForChange.accepted", _requestForChange.processorUser.locale, _requestForChange);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_requestForChange.processorUser.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        public MessageContainer SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(RequestForChange _requestForChange)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_requestForChange.mandator, "RequestForChange.ProcessorUser.changed", _requestForChange.processorUser.locale, _requestForChange);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_requestForChange.processorUser.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        public MessageContainer SendNotificationToProcessorUserAboutChangeAccepted(Change _change)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_change.mandator, "Change.accepted", _change.processorUser.locale, _change);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_change.processorUser.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        public MessageContainer SendNotificationToProcessorUserAboutChangeProcessorUserSet(Change _change)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_change.mandator, "Change.ProcessorUser.changed", _change.processorUser.locale, _change);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_change.processorUser.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Sent to the responsible user once all tasks of the schedule are processed, in that
        /// user's locale and from the default sender.
        /// </summary>
        public MessageContainer SendNotificationToResponsibleUserAboutLastFscTaskProcessed(ForwardScheduleOfChanges _fsc, User _responsible)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_fsc.mandator, "forwardscheduleofchanges.alltasksprocessed", _responsible.locale, _fsc);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();
            mailMessage.To.Add(TransformMailAddresses(_responsible.email));

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }
		
		/// <summary>
		/// Builds a mail from raw values, with no template involved. An empty or blank subject
		/// throws in CreateMailMessageFromContainer. From is parsed with its display name kept, and
		/// the To, CC and Bcc lists are each used only when non-empty. Attachments are either
		/// embedded as inline resources or added as regular file attachments.
		/// </summary>
		public MessageContainer SendFreeFormNotification(string _from, string _to, string _carbonCopy, string _blindCarbonCopy, string _subject, string _body, IList _attachmentList)
        {
            MessageContainer messageContainer = new MessageContainer();
		    messageContainer.body = _body;
            messageContainer.subject = _subject;

			MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
			mailMessage.From = TransformMailAddress(_from);
			if (!string.IsNullOrEmpty(_to))
			{
				mailMessage.To.Add(TransformMailAddresses(_to));
			}

			if (!string.IsNullOrEmpty(_carbonCopy))
			{
				mailMessage.CC.Add(TransformMailAddresses(_carbonCopy));
			}

			if (!string.IsNullOrEmpty(_blindCarbonCopy))
			{
				mailMessage.Bcc.Add(TransformMailAddresses(_blindCarbonCopy));
			}

			// The HTML body is copied into an alternate view in any case, but the view is attached
			// only if at least one inline resource was added to it.
			AlternateView view = AlternateView.CreateAlternateViewFromString(messageContainer.body, null, "text/html");
            for (int i = 0; i < _attachmentList.Count; i++)
            {
                // List items that are not AttachmentBase are skipped silently.
                Domain.AttachmentBase attachment = _attachmentList[i] as Domain.AttachmentBase;
                if (attachment != null)
                {
                    MemoryStream stream = new MemoryStream(attachment.content);

                    // Content is embedded only when it is flagged for embedding and has a content
                    // id. The HTML can then refer to it through that id. Without an id it becomes
                    // a normal attachment even if it is flagged.
                    if(attachment.EmbedContent && !string.IsNullOrEmpty(attachment.ContentId))
                    {
                        LinkedResource embadedContent = new LinkedResource(stream, attachment.contentType);
                        embadedContent.ContentId = attachment.ContentId;
                        embadedContent.TransferEncoding = TransferEncoding.Base64;
                        view.LinkedResources.Add(embadedContent);
                    }
                    else
                    {
                        // Uses the stored file name and content type for a regular attachment.
                        System.Net.Mail.Attachment attachmentFile = new System.Net.Mail.Attachment(stream, attachment.filename, attachment.contentType);
                        mailMessage.Attachments.Add(attachmentFile);
                    }
                }
            }

            // With inline resources present, the body is carried only by the alternate view.
            // Clearing Body keeps the HTML from also going out as a separate body.
            if (view.LinkedResources.Count > 0)
            {
                mailMessage.Body = string.Empty;
                mailMessage.AlternateViews.Add(view);
            }
			
            messageContainer.messageSent = SendEmail(mailMessage);
			return messageContainer;
		}  

		/// <summary>
		/// Sends a prepared message through the same fallback, test-mode and subject-encoding path.
		/// The delivered or skipped result is discarded.
		/// </summary>
		public void SendFreeFormNotification(MailMessage _message)
		{
			SendEmail(_message);
		}

        /// <summary>
        /// The template is rendered without template data. Placeholders are then filled by
        /// position: {0} salutation, {1} last name, {2} the validity interval from global settings,
        /// {3} the user's identification parameter.
        /// </summary>
        public MessageContainer SendRequestedPassword(User _user, string _salutation)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_user.currentRole.mandator, "user.forgottenpassword", _user.locale, null);
            // Any other literal brace in the template body makes string.Format throw a
            // FormatException.
            messageContainer.body = string.Format(messageContainer.body, new object[] { _salutation, _user.lastName, GlobalSettings.identificationParameterValidityInterval, _user.identificationParameter });

            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();

            // A user without an address gets no To entry, and the SendEmail fallback rules apply.
            if (!string.IsNullOrEmpty(_user.email))
            {
                mailMessage.To.Add(TransformMailAddresses(_user.email));
            }

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// The sender is the report mandator's default address. Any failure there, such as a
        /// missing or malformed address, falls back to the default sender. The responsible user is
        /// added when an address is present, and each non-empty substitute goes to Bcc.
        /// </summary>
        public MessageContainer SendNotificationToResponsibleAboutEightDReportResponsibleChange(EightDReport _eightDReport, IList _userSubstitutes)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_eightDReport.Mandator, "8DReport.ChangeResponsible", _eightDReport.User.locale, _eightDReport);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            try
            {
                mailMessage.From = TransformMailAddress(_eightDReport.Mandator.defaultEmail);
            }
            catch (Exception)
            {
                mailMessage.From = GetDefaultSenderMailAddress();
            }

            if (!string.IsNullOrEmpty(_eightDReport.User.email))
            {
                mailMessage.To.Add(TransformMailAddresses(_eightDReport.User.email));
            }

            // Entries are compared to the empty string as objects, so only actual empty strings
            // are skipped. A null entry throws on Equals.
            for (int i = 0; i < _userSubstitutes.Count; i++)
            {
                if (!_userSubstitutes[i].Equals(string.Empty))
                {
                    mailMessage.Bcc.Add(TransformMailAddresses(Convert.ToString(_userSubstitutes[i])));
                }
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Combines the measure owner and the report owner as To recipients, and both substitute
        /// lists as Bcc. The sender comes from the linked case's category, or the default sender
        /// when the report has no case.
        /// </summary>
        public MessageContainer SendNotificationToResponsibleOfMeasureAndEightDReportAboutMeasureEscalation(EightDReportMeasure _currentMeasure, IList _measureResponsibleSubstitutes, IList _eightDReportResponsibleSubstitutes)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_currentMeasure.EightDReport.Mandator, "8DReport.MeasureEscalate", _currentMeasure.User.locale, _currentMeasure);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            if(_currentMeasure.EightDReport.SupportCase != null)
            {
                mailMessage.From = GetSenderAddressFromCategory(_currentMeasure.EightDReport.SupportCase.supportCategory);
            }
            else
            {
                mailMessage.From = GetDefaultSenderMailAddress();
            }

            // The measure owner's address is added unconditionally, while the report owner's is
            // added only when it is not blank.
            mailMessage.To.Add(TransformMailAddresses(_currentMeasure.User.email));
            if (!string.IsNullOrWhiteSpace(_currentMeasure.EightDReport.User.email))
            {
                mailMessage.To.Add(TransformMailAddresses(_currentMeasure.EightDReport.User.email));
            }

            for (int i = 0; i < _eightDReportResponsibleSubstitutes.Count; i++)
            {
                if (!_eightDReportResponsibleSubstitutes[i].Equals(string.Empty))
                {
                    mailMessage.Bcc.Add(TransformMailAddresses(Convert.ToString(_eightDReportResponsibleSubstitutes[i])));
                }
            }

            for (int i = 0; i < _measureResponsibleSubstitutes.Count; i++)
            {
                if (!_measureResponsibleSubstitutes[i].Equals(string.Empty))
                {
                    mailMessage.Bcc.Add(TransformMailAddresses(Convert.ToString(_measureResponsibleSubstitutes[i])));
                }
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }
        #endregion

        /// <summary>
        /// The creation and escalation mails differ only in the template name passed to the shared
        /// method below.
        /// </summary>
        public MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(RequestForChange _requestForChange, IList _users)
        {
            return SendNotificationToRequestForChangeManagers(_requestForChange, _users, "requestforchange.created");
        }

        public MessageContainer SendNotificationToRequestForChangeManagersAboutRequestForChangeEscalation(RequestForChange _requestForChange, IList _users)
        {
            return SendNotificationToRequestForChangeManagers(_requestForChange, _users, "requestforchange.escalate");
        }

        /// <summary>
        /// Renders in the mandator's default locale, because the recipients are several users. Each
        /// list item is cast to User, so any other type throws InvalidCastException. Only users
        /// with escalation e-mails enabled and a non-empty address are added.
        /// </summary>
        private MessageContainer SendNotificationToRequestForChangeManagers(RequestForChange _requestForChange, IList _users, string _emailTemplateName)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_requestForChange.mandator, _emailTemplateName, _requestForChange.mandator.defaultLocale, _requestForChange);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();

            for(int i = 0; i < _users.Count; i++)
            {
                User user = (User)_users[i];
                if(user.escalationEmails && !user.email.Equals(string.Empty))
                {
                    mailMessage.To.Add(TransformMailAddresses(user.email));                
                }
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Renders in the mandator's default locale and sends from the case category's sender. Each
        /// address is added without an empty check.
        /// </summary>
        public MessageContainer SendNotificationAboutCasePoll(CasePoll _casePoll, IList _addresses)
        {
 			MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_casePoll.supportCase.supportCategory.mandator, "incident.poll.completed", _casePoll.supportCase.supportCategory.mandator.defaultLocale, _casePoll);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_casePoll.supportCase.supportCategory);

            for(int i = 0; i < _addresses.Count; i++)
            {
                string email = Convert.ToString(_addresses[i]);
                mailMessage.To.Add(TransformMailAddresses(email));
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// This mail keeps the user's display name by adding a parsed MailAddress directly, instead
        /// of the bare-address string that TransformMailAddresses would produce.
        /// </summary>
        public MessageContainer SendNotificationUserRegistrationConfirmation(User _user)
        {
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_user.currentRole.mandator, "customer.registration.confirmation", _user.locale, _user);
            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();

            if (!string.IsNullOrEmpty(_user.email))
            {
                mailMessage.To.Add(TransformMailAddress(_user.email));
            }
            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        /// <summary>
        /// Each semicolon-separated address is parsed on its own. Malformed or empty entries are
        /// logged and skipped rather than aborting the mail. If none survive, SendEmail's fallback
        /// applies.
        /// </summary>
        public MessageContainer SendNotificationLicenseStatistic(LicenseStatisticCommunicationManagerParam _param)
        {
            Mandator mandator = _param.User.currentRole.mandator;
            MessageContainer messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(mandator, "licensestatistic", mandator.defaultLocale, _param);

            MailMessage mailMessage = CreateMailMessageFromContainer(messageContainer);
            mailMessage.From = GetDefaultSenderMailAddress();

            if (!string.IsNullOrEmpty(_param.Addresses))
            {
                var addresses = _param.Addresses.Split(new[] { ';' });
                for (var i = 0 ; i < addresses.Length; i++)
                {
                    try
                    {
                        mailMessage.To.Add(TransformMailAddress(addresses[i]));
                    }
                    catch(Exception ex)
                    {
                        // Do not abort due to malformed addresses, just skip them
                        log.Error("Don't send license statistic mail to malformed address: '" + addresses[i] + "'. Skipping...", ex);
                    }
                }
            }

            // The caller's stream is attached, and its attachment name is then set from
            // AttachmentName.
            System.Net.Mail.Attachment itemFileFree = new System.Net.Mail.Attachment(_param.AttachmentStream, "image/gif");
            itemFileFree.Name = _param.AttachmentName;
            mailMessage.Attachments.Add(itemFileFree);

            messageContainer.messageSent = SendEmail(mailMessage);
            return messageContainer;
        }

        #endregion

        #region Support-Team-E-Mails

        #region High-level notification methods

        /// <summary>
        /// Discriminator "I" selects the incident template, and any other value selects the problem
        /// template. Both go through the same support-team routing.
        /// </summary>
        public MessageContainer SendNotificationToSupportTeamsAboutCaseCreation(Case _case)
        {
            MessageContainer messageContainer;
            if (_case.discriminator == "I")
            {
                messageContainer = SendIncidentSupportTeamMail(_case, "incident.create.internal");
            }
            else
            {
                messageContainer = SendIncidentSupportTeamMail(_case, "problem.create");
            }
            return messageContainer;
        }

        public MessageContainer SendNotificationToSupportTeamsAboutCaseNoteAdded(CaseNote _caseNote)
        {
            MessageContainer messageContainer;
            if (_caseNote.supportCase.discriminator == "I")
            {
                messageContainer = SendIncidentSupportTeamMail(_caseNote.supportCase, _caseNote, "incident.comment.internal");
            }
            else
            {
                messageContainer = SendIncidentSupportTeamMail(_caseNote.supportCase, _caseNote, "problem.comment");
            }

            return messageContainer;
        }

        /// <summary>
        /// Overdue mails always use the incident template, whatever the case's discriminator.
        /// </summary>
        public MessageContainer SendNotificationToSupportTeamsAboutCaseOverdue(Case _case)
        {
            return SendIncidentSupportTeamMail(_case, "incident.escalate.overdue");
        }

        public MessageContainer SendNotificationToSupportTeamsAboutAttachmentAdded(CaseAttachment _caseAttachment)
        {
            MessageContainer messageContainer;
            if (_caseAttachment.supportCase.discriminator == "I")
            {
                messageContainer = SendIncidentSupportTeamMail(_caseAttachment.supportCase, _caseAttachment, "incident.attachment");
            }
            else
            {
                messageContainer = SendIncidentSupportTeamMail(_caseAttachment.supportCase, _caseAttachment, "problem.attachment");
            }

            return messageContainer;
        }

        public MessageContainer SendNotificationToSupportTeamsAboutCaseSolutionAdded(CaseSolution _caseSolution)
        {
            MessageContainer messageContainer;
            if (_caseSolution.supportCase.discriminator == "I")
            {
                messageContainer = SendIncidentSupportTeamMail(_caseSolution.supportCase, _caseSolution, "incident.solution.internal");
            }
            else
            {
                messageContainer = SendIncidentSupportTeamMail(_caseSolution.supportCase, _caseSolution, "problem.solution");
            }

            return messageContainer;
        }

        /// <summary>
        /// A support-team change always uses the incident template and the case as template data.
        /// </summary>
        public MessageContainer SendNotificationToSupportTeamsAboutSupportTeamChange(Case _case)
        {
            return SendIncidentSupportTeamMail(_case, "incident.SupportTeam.Changed");
        }

        /// <summary>
        /// Only the case owner is notified, and only if the owner has an address and the
        /// owner-changed e-mail configuration is enabled for that user and category. In every other
        /// case nothing is sent and null is returned.
        /// </summary>
        public MessageContainer SendNotificationToCaseOwnerAboutOwnerChanged(Case _case)
        {
            MessageContainer messageContainer = null;

            if (_case.ownerUser != null && !string.IsNullOrEmpty(_case.ownerUser.email))
            {
                // Check configuration
                bool emailConfig = EmailConfigurationEntryManager.IsEmailConfigurationEnabled("incident.Owner.Changed", _case.ownerUser, _case.supportCategory);
                // The template is requested only when configuration allows the mail, so a missing
                // template cannot raise an error report for a disabled notification.
                if (emailConfig)
                {
                    messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, "incident.Owner.Changed", _case.supportLocale, _case);

                    List<MailAddress> recipients = new List<MailAddress>();
                    recipients.Add(TransformMailAddress(_case.ownerUser.email));

                    SendSupportCaseMailMessage(messageContainer, _case, recipients, null);
                }
            }
            else
            {
                log.Info("Not sending email to owner as there's either no owner or the owner has no email set.");
            }

            return messageContainer;
        }

        /// <summary>
        /// Virtual delivery step shared by the support-case mails. It sends from the category's
        /// sender with the given To list, which must not be null, and an optional Bcc list. The
        /// result is stored in the container rather than returned.
        /// </summary>
        public virtual void SendSupportCaseMailMessage(MessageContainer _messageContainer, Case _supportCase, List<MailAddress> _toRecipients, List<MailAddress> _bccRecipients)
        {
            MailMessage mailMessage = CreateMailMessageFromContainer(_messageContainer);
            mailMessage.From = GetSenderAddressFromCategory(_supportCase.supportCategory);
            _toRecipients.ForEach(delegate(MailAddress _address) { mailMessage.To.Add(_address); });
            if (_bccRecipients != null)
            {
                _bccRecipients.ForEach(delegate(MailAddress _address) { mailMessage.Bcc.Add(_address); });
            }
            _messageContainer.messageSent = SendEmail(mailMessage);
        }

        /// <summary>
        /// Builds and sends an e-mail concerning the given support case to the Case-Support-Team.
        /// </summary>
        /// <param name="_case"></param>
        /// <param name="_emailTemplate">Template for the e-mail to be sent.</param>
        /// <returns></returns>
        protected MessageContainer SendIncidentSupportTeamMail(Case _case, string _emailTemplate)
        {
            // Uses the case itself as the template data.
            return SendIncidentSupportTeamMail(_case, _case, _emailTemplate);
        }

        /// <summary>
        /// Builds and sends an e-mail concerning the given case to the Case-Support-Team that uses the passed data to fill out the email template
        /// </summary>
        /// <param name="_case"></param>
        /// <param name="_templateData">The data that is used to fill out the email template</param>
        /// <param name="_emailTemplate">Template for the e-mail to be sent.</param>
        /// <returns></returns>
        public MessageContainer SendIncidentSupportTeamMail(Case _case, object _templateData, string _emailTemplate)
        {
            // Collects the team recipients and the substitutes, adds the owner, then drops the
            // current user from To unless that user wants mails about their own actions. Any
            // failure is logged and rethrown as a SendNotificationException.
            MessageContainer messageContainer;
            try
            {
                // The template entity is loaded separately from the rendered message, because the
                // recipient queries filter by it.
                EmailTemplate emailTemplate = EmailTemplateManager.GetEmailTemplate(_emailTemplate, _case.supportCategory.mandator);
                messageContainer = GetMessageOrNotifyErrorRecipientAboutNonexistentTemplate(_case.supportCategory.mandator, _emailTemplate, _case.supportLocale, _templateData);

                List<MailAddress> recipients;
                List<MailAddress> substituteRecipients;
                // If the mandator limits case-update mails to the owner and the case has an owner,
                // team recipients are not loaded. Only the owner and the owner's substitutes are
                // then added below.
                if (!_case.supportCategory.mandator.SendCaseUpdateMailsOnlyToOwner || _case.ownerUser == null)
                {
                    recipients = GetIncidentSupportTeamEmailRecipients(_case, emailTemplate, false);
                    substituteRecipients = GetIncidentSupportTeamEmailRecipients(_case, emailTemplate, true);
                }
                else
                {
                    recipients = new List<MailAddress>();
                    substituteRecipients = new List<MailAddress>();
                }

                // The owner is added to the To list and the owner's substitutes to the substitute
                // list. Duplicates already present are not added again.
                AddOwnerEmailToAddressLists(_case, emailTemplate, recipients, substituteRecipients);
                User currentUser = UserContextManager.CurrentUser;

                // Determine if user wants to sends emails of his own actions.
                bool sendOwnActionMail = false;
                // SystemDefault defers to the mandator of the user's role. Enabled forces
                // own-action mails on, and any other value leaves them off.
                if (currentUser.SendOwnActionMail == User.SendOwnActionMail_SystemDefault)
                {
                    // the user is "actionless" when there is for example external data access of kba data etc;
                    // such a user has no role, so mails for own actions are sent
                    if (currentUser.currentRole == null)
                    {
                        sendOwnActionMail = true;
                        log.Info("Found user (ID = " + currentUser.Id + ") without role. Sending mail for own action = " + sendOwnActionMail);
                    }
                    else
                    {
                        sendOwnActionMail = currentUser.currentRole.mandator.SendOwnActionMail;
                    }
                }
                else if (currentUser.SendOwnActionMail == User.SendOwnActionMail_Enabled)
                {
                    // Explicitly enabled: the user gets mails about their own actions regardless
                    // of the mandator setting.
                    sendOwnActionMail = true;
                }

                if (!sendOwnActionMail)
                {
                    log.Debug("Removing '" + currentUser.email + "' from the recipient list, because the user doesn't want emails for his own actions.");
                    // Only the To list is filtered, and the match is an exact string comparison
                    // with the user's stored address. The same address among the Bcc substitutes
                    // is still mailed.
                    recipients.RemoveAll(_a => _a.Address == currentUser.email);
                }

                SendSupportCaseMailMessage(messageContainer, _case, recipients, substituteRecipients);
            }
            catch (Exception ex)
            {
                log.Error("Error while trying to send a support case email", ex);
                throw new SendNotificationException("Could not send email", ex);
            }
            return messageContainer;
        }

        /// <summary>
        /// The owner is added to the recipients when notifications are enabled and the address is
        /// not blank. The owner's substitutes are loaded through the DAO, filtered with only the
        /// case and advanced mail-configuration rights, and appended to the substitute list.
        /// Nothing is added when the case has no owner.
        /// </summary>
        protected void AddOwnerEmailToAddressLists(Case _supportCase, EmailTemplate _mailTemplate, List<MailAddress> _recipients, List<MailAddress> _substitutes)
        {
            if (_supportCase.ownerUser != null)
            {
                // ownerUser.email must be non-null, because Trim is called before the emptiness
                // test.
                if (_supportCase.ownerUser.emailNotification && !string.IsNullOrEmpty(_supportCase.ownerUser.email.Trim()))
                {
                    MailAddress ownerMailAddress = TransformMailAddress(_supportCase.ownerUser.email);
                    if (!_recipients.Contains(ownerMailAddress))
                    {
                        _recipients.Add(ownerMailAddress);
                    }
                }

                // Only the two configuration rights are requested here. No send right is required
                // for owner substitutes.
                Dictionary<string, string> rightsMapping = new Dictionary<string, string>();
                AddRightToDictionary(rightsMapping, MailConfigurationCaseRightMapping);
                AddRightToDictionary(rightsMapping, MailConfigurationAdvancedRightMapping);
                DataTable ownerSubstituteData = MailAddressDAO.LoadMailAddressesOfUsersToNotify(_supportCase.ownerUser, _supportCase, _mailTemplate, rightsMapping, true);
                // A default pair, with a null key and value, stands for no required right.
                // IsUserAllowedToAccessRight treats it as allowed, so only the mail settings
                // decide.
                List<MailAddress> substituteAddresses = FilterRecipientMailAddresses(ownerSubstituteData, new KeyValuePair<string,string>(), MailConfigurationCaseRightMapping, MailConfigurationAdvancedRightMapping);

                foreach (MailAddress address in substituteAddresses)
                {
                    if (!_substitutes.Contains(address))
                    {
                        _substitutes.Add(address);
                    }
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change how team recipients are chosen. With _substituteUsers
        /// false it returns the team members themselves, and with true it returns their
        /// substitutes.
        /// </summary>
        public virtual List<MailAddress> GetIncidentSupportTeamEmailRecipients(Case _case, EmailTemplate _mailTemplate, bool _substituteUsers)
        {
            return GetSupportTeamEmailRecipients(_case, _mailTemplate, CaseSendEmailInternalRightMapping, MailConfigurationCaseRightMapping, _substituteUsers);
        }

        /// <summary>
        /// Requests the required right, the user-settings right and the advanced right from the
        /// DAO, then filters the rows with the same three pairs. The aliases passed in must match
        /// the columns the filter reads.
        /// </summary>
        private List<MailAddress> GetSupportTeamEmailRecipients(Case _case, EmailTemplate _mailTemplate, KeyValuePair<string, string> _requiredRight, KeyValuePair<string, string> _userSettingsRight, bool _substituteUsers)
        {
            Dictionary<string, string> rightsMapping = new Dictionary<string, string>();
            AddRightToDictionary(rightsMapping, _requiredRight);
            AddRightToDictionary(rightsMapping, _userSettingsRight);
            AddRightToDictionary(rightsMapping, MailConfigurationAdvancedRightMapping);

            DataTable data = MailAddressDAO.LoadMailAddressesOfSupportTeamRelatedUsers(_case, _mailTemplate, rightsMapping, _substituteUsers);
            return FilterRecipientMailAddresses(data, _requiredRight, _userSettingsRight, MailConfigurationAdvancedRightMapping);
        }

        /// <summary>
        /// Invalid pairs are skipped. Adding the same right name twice throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private void AddRightToDictionary(Dictionary<string, string> _rightMapping, KeyValuePair<string, string> _rightAliasPair)
        {
            if (IsRightAliasPairValid(_rightAliasPair))
            {
                _rightMapping.Add(_rightAliasPair.Key, _rightAliasPair.Value);
            }
        }

        /// <summary>
        /// A pair counts as valid only when both the right name and its alias are non-empty. A
        /// default KeyValuePair is therefore invalid.
        /// </summary>
        private bool IsRightAliasPairValid(KeyValuePair<string, string> _rightAliasPair)
        {
            return !string.IsNullOrEmpty(_rightAliasPair.Key) && !string.IsNullOrEmpty(_rightAliasPair.Value);
        }

        /// <summary>
        /// An invalid pair means no right is required, so the result is true. Otherwise the alias
        /// column decides: DBNull counts as not allowed, and any other value goes through
        /// Convert.ToBoolean, so 1 or true allows and 0 or false denies.
        /// </summary>
        private bool IsUserAllowedToAccessRight(DataRow _row, KeyValuePair<string, string> _rightPair)
        {
            bool result = true;
            if (IsRightAliasPairValid(_rightPair))
            {
                // The row must contain a column named by the alias, or the indexer throws an
                // ArgumentException.
                object isAllowedObject = _row[_rightPair.Value];
                if (Convert.IsDBNull(isAllowedObject))
                {
                    result = false;
                }
                else
                {
                    result = Convert.ToBoolean(isAllowedObject);  
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps one address per row whose rights and mail settings allow the mail, and drops
        /// duplicates. The category setting wins, provided it is set and the advanced right is
        /// held. Otherwise the user's default applies, and with neither the mandator's default
        /// applies. Rows without the required right are never mailed.
        /// </summary>
        protected List<MailAddress> FilterRecipientMailAddresses(DataTable _mailAddressData, KeyValuePair<string, string> _requiredRight, KeyValuePair<string, string> _userSettingsRight, KeyValuePair<string, string> _advancedConfigurationRight)
        {
            List<MailAddress> addresses = new List<MailAddress>();

            foreach (DataRow row in _mailAddressData.Rows)
            {
                bool isEmailNotification = false;
                string isEmailNotificationAnswer = string.Empty;

                // Without the required right, the row is skipped entirely, even if the mandator
                // setting would allow the mail.
                if (IsUserAllowedToAccessRight(row, _requiredRight))
                {
                    // Only users allowed to keep their own settings have those settings read. For
                    // everyone else the mandator default decides.
                    if (IsUserAllowedToAccessRight(row, _userSettingsRight))
                    {
                        // User has possibility to configure
                        if (!Convert.IsDBNull(row[UserCategoryMailConfigurationColumnAlias]) && IsUserAllowedToAccessRight(row, _advancedConfigurationRight))
                        {
                            // Example: a row with userCategoryMailConfiguration "False" and the
                            // advanced right is not mailed, even if the user's default is "True".
                            isEmailNotificationAnswer = Convert.ToString(row[UserCategoryMailConfigurationColumnAlias]);
                            bool.TryParse(isEmailNotificationAnswer, out isEmailNotification);
                        }
                        else if (!Convert.IsDBNull(row[UserDefaultMailConfigurationColumnAlias]))
                        {
                            // User didn't configure category or has no rights to do so -> use default
                            isEmailNotificationAnswer = Convert.ToString(row[UserDefaultMailConfigurationColumnAlias]);
                            // This branch is also used when a category setting exists but the
                            // advanced right is missing, since that setting is then ignored.
                            bool.TryParse(isEmailNotificationAnswer, out isEmailNotification);
                        }
                    }

                    // The mandator default is used only when no user setting produced any text. A
                    // non-empty user answer that fails to parse is therefore not overridden and
                    // leaves the row unmailed.
                    if (string.IsNullOrEmpty(isEmailNotificationAnswer) && !Convert.IsDBNull(row[MandatorMailConfigurationColumnAlias]))
                    {
                        // User didn't configure default and category or has no rights to do so -> use mandator default
                        isEmailNotificationAnswer = Convert.ToString(row[MandatorMailConfigurationColumnAlias]);
                        bool.TryParse(isEmailNotificationAnswer, out isEmailNotification);
                    }
                }

                // bool.TryParse accepts only "True" or "False", in any letter case.
                // Convert.ToString of a boolean column gives exactly those, but a numeric column
                // such as "1" parses as false.
                if (isEmailNotification)
                {
                    // Each row needs a non-null "email" column holding a parseable address, or
                    // TransformMailAddress throws and aborts the whole filtering.
                    MailAddress mailAddress = TransformMailAddress(Convert.ToString(row["email"]));
                    if (!addresses.Contains(mailAddress))
                    {
                        addresses.Add(mailAddress);
                    }
                }
            }

            return addresses;
        }

        #endregion

        #region MailConfiguration RFC2047 conversion

        /// <summary>
        /// Replaces the subject with one or more UTF-8 Base64 encoded-words joined by spaces, so
        /// that every word stays within the 75-character limit quoted below. The message object is
        /// changed in place and also returned. A null or empty subject becomes an empty string.
        /// </summary>
        public System.Net.Mail.MailMessage ConvertMailSubjectRfc2047Conform(System.Net.Mail.MailMessage _mailMessage)
        {
            /*
                RFC 2047:
                A 'encoded-word' may not be more than 75 characters long, including
                 'charset', 'encoding', 'encoded-text', and delimiters.  If it is
                 desirable to encode more text than will fit in an 'encoded-word' of
                 75 characters, multiple 'encoded-word's (separated by CRLF SPACE)
                 may be used.

            */

            string _subject = _mailMessage.Subject ?? string.Empty;

            // the static portion of the generated string is "=?utf-8?B??=" consuming 12 characters + the " " separator
            int subjStaticLen = string.Format("=?utf-8?B?{0}?=", string.Empty).Length + " ".Length;

            // 12 delimiter characters plus one space give 13. (76 - 13) / 8 * 6 is evaluated in
            // integers: 63 / 8 = 7, and 7 * 6 = 42. So each word carries 42 bytes, which Base64
            // turns into 56 characters, making 68 characters per word.
            double subjDynLen = (76 - subjStaticLen) / 8 * 6;

            // get (floored) an integer instead of the float in the property above
            int subjDynLenInt = (int)Math.Floor(subjDynLen);

            // Chunks are cut from the UTF-8 bytes, not from characters, so the byte count rather
            // than the string length decides how many words are produced.
            var utf8SubjectData = System.Text.Encoding.UTF8.GetBytes(_subject);
            string encodedSubject = string.Empty;
            // The number of words is the byte length divided by 42, rounded up. For example, a
            // 100-byte subject gives 3 words of 42, 42 and 16 bytes, and an empty subject gives
            // none.
            for (int i = 0; i < (int)Math.Ceiling((double)utf8SubjectData.Length / (double)subjDynLenInt); i++)
            {
                // Only the last chunk can be shorter than 42 bytes, holding whatever remains after
                // the full chunks.
                int encodedSubjectLength = Math.Min(subjDynLenInt, utf8SubjectData.Length - i * subjDynLenInt);
                byte[] separatedSubject = new byte[encodedSubjectLength];
                // modify too many bytes and the smtp sever returns an 550 error since it tries to decode a utf8 encoded end token "?=" that's encoded with additional two bytes :-(
                System.Array.Copy(utf8SubjectData, i * subjDynLenInt, separatedSubject, 0, encodedSubjectLength);

                // Each chunk becomes a complete encoded-word of the form =?utf-8?B?...?=. Words
                // after the first are preceded by a single space.
                string subjectEncoded = string.Format("=?utf-8?B?{0}?=", System.Convert.ToBase64String(separatedSubject));
                encodedSubject = encodedSubject + (encodedSubject.Length > 0 ? " " : string.Empty) + subjectEncoded;
            }

            // The subject now consists only of ASCII encoded-words, so no subject encoding is set
            // afterwards.
            _mailMessage.Subject = encodedSubject;
            _mailMessage.SubjectEncoding = null;

            return _mailMessage;
        }
        #endregion

        /// <summary>
        /// get senders address from current user
        /// </summary>
        /// <returns></returns>
        public MailAddress GetDefaultSenderMailAddress()
        {
            // Returns the current user's mandator default address, parsed with its display name.
            // Any exception on that path falls back to GlobalSettings.defaultEmail: a missing
            // user, role or mandator, or a malformed address. If the global address cannot be
            // parsed either, that exception propagates.
            try
            {
                return TransformMailAddress(UserContextManager.CurrentUser.currentRole.mandator.defaultEmail);
            }
            catch (Exception ex)
            {
                // can be a NullReferenceException if UserContextManager.CurrentUser.currentRole.mandator is null
                log.Warn("Could NOT get the sender email from the current user's mandator - using global settings defaultEmail as fallback. Reason: " + ex.Message);
                log.Debug(ex, ex);
                // Uses the same parser, so a display name in the global setting is kept as well.
                return TransformMailAddress(GlobalSettings.defaultEmail);
            }
        }

        /// <summary>
        /// Returns the raw sender string without parsing it. A failure to reach the mandator, or an
        /// empty or null mandator address, falls back to GlobalSettings.defaultEmail. An empty
        /// mandator address is logged only once, while a lookup failure is logged twice.
        /// </summary>
        public string GetDefaultSenderAddress()
        {
            string defaultSender = string.Empty;
            try
            {
                defaultSender = UserContextManager.CurrentUser.currentRole.mandator.defaultEmail;
            }
            catch (Exception ex)
            {
                log.Error("failed to get the default email from the current user's mandator...", ex);
            }

            if (string.IsNullOrEmpty(defaultSender))
            {
                log.Error("using fallback email from globalSettings");
                defaultSender = GlobalSettings.defaultEmail;
            }

            return defaultSender;
        }
        #endregion
        #endregion
        #endregion
    }
}
