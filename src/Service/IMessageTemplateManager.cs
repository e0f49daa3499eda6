/*
 * Declares message template management: listing templates, building a MessageContainer from a
 * named template for a locale and data object, reading and saving a template's subject and body as
 * per-locale Description objects, deleting, and checking that a template BO id is unique.
 */
using System.Collections;

using CalsaVel.Domain;
using CalsaVel.Support;


namespace CalsaVel.Service
{
    public interface IMessageTemplateManager
    {
        IList GetExternalMessageTemplatesByFilter(Locale _locale);

        IList GetAllMessageTemplatesByFilter(string _sortColumn, string _sortDirection);

        /// <summary>
        /// This variant takes the mandator explicitly; the template is named by string and the data
        /// object is passed as plain object.
        /// </summary>
        MessageContainer GetMessage(Mandator _mandator, string _templateName, Locale _locale, object _dataObject);

        /// <summary>
        /// Uses the mandator set in the config db to
        /// get the message.
        /// </summary>
        MessageContainer GetMessage(string _templateName, Locale _locale, object _dataObject);
        MessageTemplate GetMessageTemplateById(long _templateId);

        Description GetMessageTemplateSubject(MessageTemplate _currentMessageTemplate, Locale _selectedLocale);
        Description GetMessageTemplateBody(MessageTemplate _currentMessageTemplate, Locale _selectedLocale);

        /// <summary>
        /// Subject and body are saved together with the template, and the previous template BO id
        /// is passed separately from the template itself.
        /// </summary>
        void SaveMessageTemplate(MessageTemplate _messageTemplate, Description _currentSubject, Description _currentBody, string _oldTemplateBoId);
        void DeleteMessageTemplate(MessageTemplate _messageTemplate);

        bool ValidateBoTemplateIdToBeUniqueForTemplateID(string _boMessageTemplateId, MessageTemplate _messageTemplate);

        MessageTemplate GetMessageTemplateByBoId(string _boMessageId);

    }
}
