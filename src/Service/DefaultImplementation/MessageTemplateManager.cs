/*
 * Serves message templates scoped to a mandator and renders them into a subject and body for a
 * data object. Most reads take the mandator from the current user's role through
 * userContextManager, while the GetMessage overload with an explicit mandator needs no user for
 * the template lookup. Rendering runs GetMessage → GetLocalizedMessageByTemplateName →
 * GetLocalizedMessageByTemplate, which loads the localized texts through messageTemplateDAO and
 * falls back to a default locale. templateManager then parses both texts against the data object.
 * Saving and deleting handle the template and its subject and body descriptions together inside
 * Spring-managed transactions.
 */
using System;
using System.Collections;
using CalsaVel.Support;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Dao;
using Spring.Context;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class MessageTemplateManager : IMessageTemplateManager
    {		
    	#region injected
    	/// <summary>
    	/// Template engine used only by GetMessage to fill subject and body from the data object.
    	/// </summary>
    	private TemplateManager templateManager;
    	public TemplateManager TemplateManager
    	{
    		set	{templateManager = value;}
    	}

		/// <summary>
		/// Supplies the default locale used when no current user with a role is available.
		/// </summary>
		private IGlobalSettings globalSettings;
		public IGlobalSettings GlobalSettings
		{
			set { globalSettings = value; }
		}

    	private IMessageTemplateDAO messageTemplateDAO;
    	public IMessageTemplateDAO MessageTemplateDAO
    	{
    		set	{messageTemplateDAO = value;}
    	}

    	private IUserContextManager userContextManager;
    	public IUserContextManager UserContextManager 
    	{
    		set {userContextManager = value;}
    	}
    	#endregion

    	#region Public Methods
    	/// <summary>
    	/// validate if another message template has same unique id
    	/// </summary>
    	/// <param name="_boMessageTemplateId">uniqu id as string</param>
    	/// <param name="_messageTemplate">message template</param>
    	/// <returns>true if no other message template exists with same unique id</returns>
    	public bool ValidateBoTemplateIdToBeUniqueForTemplateID(string _boMessageTemplateId, MessageTemplate _messageTemplate)
    	{
            int messageTemplateCount = messageTemplateDAO.LoadMessageTemplateCountWithSameBoId(_boMessageTemplateId, _messageTemplate);
    		return messageTemplateCount == 0;
    	}
    	
    	public MessageTemplate GetMessageTemplateByBoId(string _boMessageId)
    	{
    		// Scopes the lookup to the current user's mandator; GetLocalizedMessageByTemplateName
    		// makes the same DAO call with an explicitly passed mandator instead.
    		return messageTemplateDAO.LoadMessageTemplateByBoId(_boMessageId, userContextManager.CurrentUser.currentRole.mandator);    		
    	}
    	
    	/// <summary>
    	/// Id 0 yields a new unsaved template already bound to the current user's mandator, ready
    	/// to be filled in and passed to SaveMessageTemplate; any other id is loaded as stored.
    	/// </summary>
    	public MessageTemplate GetMessageTemplateById(long _templateId)
    	{
    		MessageTemplate messageTemplate = new MessageTemplate();
			if(_templateId != 0)
			{
				messageTemplate = messageTemplateDAO.LoadMessageTemplateById(_templateId);
			}
			else
			{
				messageTemplate.mandator = userContextManager.CurrentUser.currentRole.mandator;
			}
    		return messageTemplate;
    	}
    	
    	public IList GetExternalMessageTemplatesByFilter(Locale _locale)
    	{
    		Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

    		return messageTemplateDAO.LoadExternalMessageTemplatesByFilter(mandator, _locale);
    	}
    	
    	public IList GetAllMessageTemplatesByFilter(string _sortColumn, string _sortDirection)
    	{
    		Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;
    		// Internal templates are hidden unless the principal holds the
    		// "EMailTemplate.Internal" role, so the flag passed to the DAO is the negation of that
    		// check.
    		bool excludeInternalTemplates = !userContextManager.CurrentPrincipal.IsInRole("EMailTemplate.Internal");
    		
    		return messageTemplateDAO.LoadMessageTemplatesByFilter(_sortColumn, _sortDirection, excludeInternalTemplates, mandator);
    	}

    	/// <summary>
    	/// Loads the template by business id for the given mandator, localizes it, then parses
    	/// subject and body. Any parse failure is wrapped in a TemplateParseException naming the
    	/// template, and a result whose subject and body are both null or empty after parsing also
    	/// raises one. An EmptyResultDataAccessException for a text missing in the default locale
    	/// is not caught here and reaches the caller.
    	/// </summary>
    	public MessageContainer GetMessage(Mandator _mandator, string _templateName, Locale _locale, object _dataObject)
    	{
            MessageContainer messageContainer = GetLocalizedMessageByTemplateName(_templateName, _mandator, _locale);

			try
			{
				messageContainer.subject = templateManager.ParseTemplate(messageContainer.subject, _dataObject);
				messageContainer.body = templateManager.ParseTemplate(messageContainer.body, _dataObject);
			}
			catch (Exception e)
			{
				throw new TemplateParseException("Message template " + _templateName + " cannot be parsed!", e);
			}
			
			if (string.IsNullOrEmpty(messageContainer.subject) && string.IsNullOrEmpty(messageContainer.body))
			{
			    throw new TemplateParseException("Message template " + _templateName + " is empty!");
			}

    		return messageContainer;
    	}
    	
    	/// <summary>
    	/// Overload for callers with a logged-in user: the mandator comes from the current role.
    	/// </summary>
    	public MessageContainer GetMessage(string _templateName, Locale _locale, object _dataObject)
    	{
    		Mandator mandator = userContextManager.CurrentUser.currentRole.mandator;

    		return GetMessage(mandator, _templateName, _locale, _dataObject);
    	}

        
        #region private parts
        private MessageContainer GetLocalizedMessageByTemplateName(string _templateName, Mandator _mandator, Locale _locale)
        {
            MessageTemplate messageTemplate = messageTemplateDAO.LoadMessageTemplateByBoId(_templateName, _mandator);
            return GetLocalizedMessageByTemplate(messageTemplate, _locale);
        }


        /// <summary>
        /// Builds a container holding the template's business id and its trimmed subject and body
        /// in _locale. A text missing in a non-default locale is tolerated and filled later from
        /// the default locale; a text missing in the default locale is rethrown to the caller.
        /// </summary>
        private MessageContainer GetLocalizedMessageByTemplate(MessageTemplate _template, Locale _locale)
        {
            MessageContainer messageContainer = new MessageContainer();
            messageContainer.createdByTemplate = _template.boMessageTemplateId;

            #region fetch locale and be shure that it is not the mandator default locale
            // The default locale is the global setting, overridden by the current user's mandator
            // default when a user with a role exists. UserNotFoundException is swallowed so
            // callers without a user still get the global default. This uses the current user's
            // mandator, not the template's.
            Locale _defaultLocale = globalSettings.defaultLocale;
            try
            {
                if (userContextManager.CurrentUser != null && userContextManager.CurrentUser.currentRole != null)
                {
                    _defaultLocale = userContextManager.CurrentUser.currentRole.mandator.defaultLocale;
                }
            }            
            catch (UserNotFoundException) { }
            #endregion

            try
            {
                Description subject = messageTemplateDAO.LoadLocalizedMessageTemplateSubject(_template, _locale);
                messageContainer.subject = subject.description.Trim();
            }
            catch (EmptyResultDataAccessException)
            {
                if (_locale.Equals(_defaultLocale))
                    throw; //rethrow
                
                //template code may be configured in only one Locale, nonetheless both subject and body are missing - try this with default locale
                //may throw another EmptyResultDataAccessException - leave it to the caller to deal with this
            }

            try
            {
                Description body = messageTemplateDAO.LoadLocalizedMessageTemplateBody(_template, _locale);
                messageContainer.body = body.description.Trim();
            }
            catch (EmptyResultDataAccessException)
            {
                if (_locale.Equals(_defaultLocale))
                    throw; //rethrow
            }

            // Example: _locale is not the default and only the body exists in it, so the subject
            // is empty and a recursive call with the default locale supplies it, while the
            // localized body is kept. The recursive call runs with _locale equal to the default,
            // so it never recurses again and rethrows if a text is missing there too.
            if (!_locale.Equals(_defaultLocale))
            {
                if (messageContainer.subject.Equals(string.Empty) || messageContainer.body.Equals(string.Empty))
                {
                    MessageContainer messageContainerTemplateLanguage = GetLocalizedMessageByTemplate(_template, _defaultLocale);

                    if (messageContainer.subject.Equals(string.Empty))
                        messageContainer.subject = messageContainerTemplateLanguage.subject;

                    if (messageContainer.body.Equals(string.Empty))
                        messageContainer.body = messageContainerTemplateLanguage.body;
                }
            }
            
            return messageContainer;
        }
        #endregion
        
        


    	public Description GetMessageTemplateSubject(MessageTemplate _currentMessageTemplate, Locale _selectedLocale)
    	{
    		return messageTemplateDAO.LoadLocalizedMessageTemplateSubject(_currentMessageTemplate, _selectedLocale);
    	}
    	

    	public Description GetMessageTemplateBody(MessageTemplate _currentMessageTemplate, Locale _selectedLocale)
    	{
    		return messageTemplateDAO.LoadLocalizedMessageTemplateBody(_currentMessageTemplate, _selectedLocale);
    	}

        /// <summary>
        /// Renames the translation ids derived from _oldTemplateBoId to the template's current
        /// subject and body ids, then saves the template and both descriptions. The [Transaction]
        /// attribute makes these five DAO calls commit or roll back together. A template not yet
        /// persisted is first bound to the current user's mandator, and both descriptions take the
        /// template's mandator.
        /// </summary>
        [Transaction]
        public void SaveMessageTemplate(MessageTemplate _messageTemplate, Description _currentSubject, Description _currentBody, string _oldTemplateBoId)
        {
            if (!_messageTemplate.isPersistent())
            {
                _messageTemplate.mandator = userContextManager.CurrentUser.currentRole.mandator;
            }
           
            // Descriptions are keyed by the template's translation ids, so these must be set
            // before UpdateTranslationBoId and the description saves use them.
            _currentSubject.boDescriptionId = _messageTemplate.boTranslationIdSubject;
            _currentSubject.mandator = _messageTemplate.mandator;
    		
            _currentBody.boDescriptionId = _messageTemplate.boTranslationIdBody;
            _currentBody.mandator = _messageTemplate.mandator;

            messageTemplateDAO.UpdateTranslationBoId(
                MessageTemplate.CreateSubjectTranslationBoId(_oldTemplateBoId),
                _currentSubject.boDescriptionId);

            messageTemplateDAO.UpdateTranslationBoId(
                MessageTemplate.CreateBodyTranslationBoId(_oldTemplateBoId),
                _currentBody.boDescriptionId);

            messageTemplateDAO.SaveMessageTemplate(_messageTemplate);
            messageTemplateDAO.SaveMessageTemplateDescription(_currentSubject);
            messageTemplateDAO.SaveMessageTemplateDescription(_currentBody);
        }

        /// <summary>
        /// Removes the template's descriptions before the template itself, both within one
        /// transaction.
        /// </summary>
        [Transaction]
        public void DeleteMessageTemplate(MessageTemplate _messageTemplate)
        {
            messageTemplateDAO.DeleteMessageTemplateDescriptions(_messageTemplate);
            messageTemplateDAO.DeleteMessageTemplate(_messageTemplate);
    	}
    	#endregion
    }
}
