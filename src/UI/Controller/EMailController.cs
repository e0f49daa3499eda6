/*
 * Fills an EMailModel for three kinds of outgoing mail: a mail about a case, a reply to an
 * existing message, and a mail sending an 8D report. Each SetModel overload first sets recipients,
 * subject and body from its source object. It then calls ProcessBase to choose sender addresses
 * and normalize the To, Cc and Bcc lists, loads the templates, and parses each against the source
 * object before handing the model to the view. Templates must be in place before
 * GenerateParsedTemplates runs, since it only parses what the model's Templates list holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;
using log4net;
using CalsaVel.Service.DefaultImplementation;
using CalsaVel.Support;
using CalsaVel.UI.Model;

namespace CalsaVel.UI.Controller
{
    public class EMailController : Controller<EMailModel>
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EMailController));

        private const string HTML_BR_TAG = "<br />";

        public ICommunicationManagerMailSupport CommunicationManagerMailSupport { private get; set; }
        public IGlobalSettings GlobalSettings { private get; set; }
        public IMessageTemplateManager MessageTemplateManager { private get; set; }
        public IUserConfigurationItemManager UserConfigurationItemManager { private get; set; }
        public IUserContextManager UserContextManager { private get; set; }
        public ISupportCategoryManager SupportCategoryManager { private get; set; }
        public ICaseAttachmentManager CaseAttachmentManager { private get; set; }

        public void SetModel(IView<EMailModel> _view, Case _case)
        {
            EMailModel model = new EMailModel();
            model.DataObject = _case;
            model.MessageLocale = _case.supportLocale;

            // Recipients, SMS number and subject are only prefilled when the discriminator is "I";
            // other cases keep the empty defaults from EMailModel.
            if (_case.discriminator.Equals("I"))
            {
                // communicationMode 1 or 3 addresses the customer, and 1 or 2 also the customer
                // associate, so mode 1 yields both addresses joined with "; ".
                if (_case.communicationMode.Equals(3) || _case.communicationMode.Equals(1))
                {
                    model.To = _case.customer.email;
                }

                if (_case.communicationMode.Equals(2) || _case.communicationMode.Equals(1))
                {
                    if (_case.customerAssociate != null)
                    {
                        // The separator is only added when To already holds an address, so mode 2
                        // alone gives just the associate's address.
                        string separator = (model.To.Equals(string.Empty) ? string.Empty : "; ");
                        model.To = model.To + separator + _case.customerAssociate.email;
                    }
                }

                model.ToSms = _case.customer.mobilePhone;

                // If the template cannot be parsed or has no entry for the locale, the error is
                // logged and Subject keeps its empty default instead of the whole call failing.
                try
                {
                    model.Subject = MessageTemplateManager.GetMessage("incident.create.external", _case.supportLocale, _case).subject;
                }
                catch (TemplateParseException ex)
                {
                    log.Error(ex.Message, ex);
                }
                catch (Spring.Dao.EmptyResultDataAccessException ex)
                {
                    log.Error("The email template 'external.supportcase.create' is incomplete for default locale.", ex);
                }
            }
            // ProcessBase runs after To is built, so the collected addresses get trimmed and
            // re-joined with ';'.
            ProcessBase(model, _case.supportCategory);

            SetDefaultMailTemplates(model);
            GenerateParsedTemplates(model, _case);
            SetModel(_view, model);
        }

        public void SetModel(IView<EMailModel> _view, Message _message, string _subjectPrefix, string _headerInformations, string _emailBodyPrefix)
        {
            EMailModel model = new EMailModel();
            model.DataObject = _message;
            model.MessageLocale = _message.SupportCase.supportLocale;

            model.Subject = _subjectPrefix + ": " + _message.Subject;

            // The quoted block is two line breaks, the body prefix, a break and the header
            // information; for plain text it is placed before the original text, for HTML it goes
            // through HtmlParserUtils.AddStringToBodyTag.
            string buf = "<br /><br />" + _emailBodyPrefix + HTML_BR_TAG + _headerInformations;

            model.Attachments = CaseAttachmentManager.GetCaseAttachmentsByMessage(_message).Cast<AttachmentBase>().ToList();

            if (string.IsNullOrEmpty(_message.HtmlText))
            {
                model.Body = buf + _message.Text;
            }
            else
            {
                model.Body = HtmlParserUtils.AddStringToBodyTag(_message.HtmlText, buf, true);
            }
            
            // The reply goes to the original sender and all original recipients; an empty original
            // To leaves a trailing ';', which ProcessBase later drops.
            model.To = _message.From + ";" + _message.To;
            model.Cc = _message.Cc;
            // Support category addresses are removed from both lists; the match is exact and
            // untrimmed, so an entry that follows a "; " separator keeps its leading space and is
            // not removed.
            model.Cc = ReplaceMailAddresses(model.Cc, SupportCategoryManager.LoadAllCategoryEMailAddresses());
            model.To = ReplaceMailAddresses(model.To, SupportCategoryManager.LoadAllCategoryEMailAddresses());

            ProcessBase(model, _message.SupportCase.supportCategory);

            SetDefaultMailTemplates(model);
            GenerateParsedTemplates(model, _message.SupportCase);
            SetModel(_view, model);
        }

        public void SetModel(IView<EMailModel> _view, EightDReport _report, IList _selectedConfigurationItems)
        {
            EMailModel model = new EMailModel();
            model.DataObject = _report;
            // Unlike the other overloads, the locale here is the current user's.
            model.MessageLocale = UserContextManager.CurrentUser.locale;

            // To collects the e-mail of each user linked to the selected configuration items,
            // skipping links with no user or an empty address, joined with "; ".
            if (_selectedConfigurationItems.Count > 0)
            {
                IList userConfigurationItems = UserConfigurationItemManager.GetByConfigurationItemCollection(_selectedConfigurationItems);
                foreach (UserConfigurationItem uci in userConfigurationItems)
                {
                    if (uci != null && uci.User != null && !string.IsNullOrEmpty(uci.User.email))
                    {
                        string separator = (model.To.Equals(string.Empty) ? string.Empty : "; ");
                        model.To = model.To + separator + uci.User.email;
                    }
                }
            }
            // A null category makes ProcessBase fall back to the default sender address.
            ProcessBase(model, null);
            // Instead of the default external templates, only the template with id "8DReport.Send"
            // is offered.
            MessageTemplate templateTable = MessageTemplateManager.GetMessageTemplateByBoId("8DReport.Send");
            model.Templates.Add(templateTable);
            GenerateParsedTemplates(model, _report);
            SetModel(_view, model);
        }

        /// <summary>
        /// Produces one ParsedTemplates entry per template: a parse failure, a missing locale entry
        /// or a duplicate entry is logged and stored as null, so readers must expect null values;
        /// other exceptions propagate. A key already present in ParsedTemplates makes
        /// Dictionary.Add throw.
        /// </summary>
        private void GenerateParsedTemplates(EMailModel _model, Persistent _dataObjectForTemplateParsing)
        {
            foreach (MessageTemplate template in _model.Templates)
            {
                MessageContainer parsedTemplate = null;
                try
                {
                    parsedTemplate = MessageTemplateManager.GetMessage(template.boMessageTemplateId, _model.MessageLocale, _dataObjectForTemplateParsing);
                }
                catch (TemplateParseException ex)
                {
                    log.Info(ex.Message, ex);
                }
                catch (Spring.Dao.EmptyResultDataAccessException ex)
                {
                    log.Info("The email template " + template.boMessageTemplateId + " is incomplete for default locale.");
                    log.Debug(ex.Message, ex);
                }
                catch (Spring.Dao.IncorrectResultSizeDataAccessException ex)
                {
                    log.Info("Email template " + template.boMessageTemplateId + " has multiple entries in the tbDescription database table. Please correct the wrong entries in the database. Current template will be ignored!");
                    log.Debug(ex.Message, ex);
                }
                _model.ParsedTemplates.Add(template, parsedTemplate);
            }
        }

        private void SetDefaultMailTemplates(EMailModel _model)
        {
            // Replaces whatever Templates held with the external templates for the model's locale,
            // falling back to the global default locale when that yields none; the list can still
            // end up empty.
            _model.Templates = MessageTemplateManager.GetExternalMessageTemplatesByFilter(_model.MessageLocale).Cast<MessageTemplate>().ToList();

            if (_model.Templates.Count.Equals(0))
            {
                Locale defaultLocale = this.GlobalSettings.defaultLocale;
                _model.Templates = MessageTemplateManager.GetExternalMessageTemplatesByFilter(defaultLocale).Cast<MessageTemplate>().ToList();
            }
        }

        /// <summary>
        /// The category's sender address wins; a null category or an empty address falls back to
        /// the default sender. The value may hold several addresses split on ';' or ','. Blank
        /// parts are skipped, but kept entries are added untrimmed, and From is appended to, not
        /// replaced.
        /// </summary>
        private void ProcessBase(EMailModel _model, SupportCategory _category)
        {
            string fromAddress = string.Empty;

            if (_category != null)
            {
                fromAddress = _category.emailSenderAddress;
            }

            if (string.IsNullOrEmpty(fromAddress))
            {
                fromAddress = CommunicationManagerMailSupport.GetDefaultSenderAddress();
            }

            foreach (string name in fromAddress.Split(new char[] { ';', ',' }))
            {
                if (!string.IsNullOrEmpty(name.Trim()))
                {
                    _model.From.Add(name);
                }
            }

            _model.To = RemoveEmptyEmailAddresses(_model.To);
            _model.Cc = RemoveEmptyEmailAddresses(_model.Cc);
            _model.Bcc = RemoveEmptyEmailAddresses(_model.Bcc);
        }

        /// <summary>
        /// Splits on ';' only and removes, for each listed address, its first exact match, then
        /// rejoins with ';'. For example, "a;b;c" with ["b"] becomes "a;c", and "a;b;b" becomes
        /// "a;b". Null arguments throw ArgumentException.
        /// </summary>
        private string ReplaceMailAddresses(string _addresses, IList<string> _addressesToBeReplaced)
        {
            if (_addresses == null)
            {
                throw new ArgumentException("Parameter must not be null", "_addresses");
            }

            if (_addressesToBeReplaced == null)
            {
                throw new ArgumentException("Parameter must not be null", "_addressesToBeReplaced");
            }

            string replacedAddresses = string.Empty;

            string[] addresses = _addresses.Split(';');
            IList<string> addessListToBeSend = new List<string>();

            for (int i = 0; i < addresses.Length; i++)
            {
                addessListToBeSend.Add(addresses[i]);
            }

            //Remove addresses which belongs to other email accounts
            foreach (string address in _addressesToBeReplaced)
            {
                if (addessListToBeSend.Contains(address))
                {
                    addessListToBeSend.Remove(address);
                }
            }

            bool firstEntry = true;
            foreach (string address in addessListToBeSend)
            {
                if (firstEntry)
                {
                    firstEntry = false;
                }
                else
                {
                    replacedAddresses += ";";
                }
                replacedAddresses += address;
            }

            return replacedAddresses;
        }

        /// <summary>
        /// Splits on ';' and ',', trims each part, drops empty ones and rejoins with ';', so " a ,
        /// ;b" becomes "a;b". Null or empty input is returned as it is.
        /// </summary>
        public static string RemoveEmptyEmailAddresses(string _addresses)
        {
            if (string.IsNullOrEmpty(_addresses))
            {
                return _addresses;
            }

            string[] emailAddresses = _addresses.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

            // first remove blank characters like spaces
            List<string> emailAddressesfirstClearRun = new List<string>();
            string currentTrimmedEmailAddress;
            foreach (string currentEmailAddress in emailAddresses)
            {
                currentTrimmedEmailAddress = currentEmailAddress.Trim();
                if (currentTrimmedEmailAddress.Length > 0)
                {
                    emailAddressesfirstClearRun.Add(currentTrimmedEmailAddress);
                }
            }

            return string.Join(";", emailAddressesfirstClearRun.ToArray());
        }
    }
}
