/*
 * Declares persistence for message templates and their localized descriptions. Templates are
 * loaded by filter, BO id or id, while subject and body are fetched separately per locale as
 * Description objects and saved through their own method.
 */
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for MessageTemplate Object Query
	/// </summary>
	public interface IMessageTemplateDAO {
		IList LoadExternalMessageTemplatesByFilter(Mandator _mandator, Locale _locale);

		IList LoadMessageTemplatesByFilter(string _sortColumn, string _sortDirection, bool _excludeInternal, Mandator _mandator);

		/// <summary>
		/// The BO id lookup is scoped by mandator, while the numeric id lookup is not.
		/// </summary>
		MessageTemplate LoadMessageTemplateByBoId(string _boEmailTemplateId, Mandator _mandator);

		MessageTemplate LoadMessageTemplateById(long _templateId);

		Description LoadLocalizedMessageTemplateSubject(MessageTemplate _messageTemplate, Locale _locale);

		Description LoadLocalizedMessageTemplateBody(MessageTemplate _messageTemplate, Locale _locale);

		void SaveMessageTemplate(MessageTemplate _messageTemplate);

		void SaveMessageTemplateDescription(Description _description);

		void DeleteMessageTemplate(MessageTemplate _messageTemplate);

		/// <summary>
		/// A template's descriptions are removed by this separate call, not by
		/// DeleteMessageTemplate.
		/// </summary>
		void DeleteMessageTemplateDescriptions(MessageTemplate _messageTemplate);

		int LoadMessageTemplateCountWithSameBoId(string _boMessageTemplateId, MessageTemplate _messageTemplate);

		void UpdateTranslationBoId(string _oldTranslationDescriptionBoId, string _newTranslationDescriptionBoId);
	}
}
