/*
 * Holds the editable state of one outgoing mail or SMS, together with the templates offered for
 * it.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.UI.Model
{
    [Serializable]
    public class EMailModel : Model
    {
        public Persistent DataObject { get; set; }
        public string To { get; set; }
        public string ToSms { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public List<string> From { get; set; }
        public string SelectedFrom { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string SmsBody { get; set; }
        public Locale MessageLocale { get; set; }
        public List<MessageTemplate> Templates { get; set; }
        /// <summary>
        /// Maps each offered template to its parsed result, which is null when parsing failed.
        /// </summary>
        public Dictionary<MessageTemplate, MessageContainer> ParsedTemplates { get; set; }
        public List<AttachmentBase> Attachments { get; set; }

        /// <summary>
        /// Strings start empty and collections start new, so controllers can append to To and add
        /// to From, Templates and ParsedTemplates without null checks; DataObject, SelectedFrom and
        /// MessageLocale stay null until set.
        /// </summary>
        public EMailModel()
        {
            To = string.Empty;
            ToSms = string.Empty;
            Cc = string.Empty;
            Bcc = string.Empty;
            From = new List<string>();
            Subject = string.Empty;
            Body = string.Empty;
            SmsBody = string.Empty;
            Templates = new List<MessageTemplate>();
            ParsedTemplates = new Dictionary<MessageTemplate, MessageContainer>();
            Attachments = new List<AttachmentBase>();
        }
    }
}
