using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Message templates are rows of tbEmailTemplate; their subject and body are rows of
    /// tbDescription whose boDescriptionId is the template's translation id, one per locale and
    /// mandator.
    /// </summary>
    public class MessageTemplateDAO : AbstractDAO, IMessageTemplateDAO
    {
        /// <summary>
        /// The external templates of the mandator that have a subject in the locale.
        /// </summary>
        public IList LoadExternalMessageTemplatesByFilter(Mandator _mandator, Locale _locale)
        {
            return LoadCollection<MessageTemplate>("SELECT t.* FROM tbEmailTemplate t WHERE t.tbMandator_ID = @p0 AND t.isInternal = false AND EXISTS "
                + "(SELECT 1 FROM tbDescription d WHERE d.boDescriptionId = t.boEmailTemplateId || '.Subject' AND d.tbLocale_ID = @p1 AND d.tbMandator_ID = t.tbMandator_ID) "
                + "ORDER BY t.boEmailTemplateId", _mandator, _locale);
        }

        public IList LoadMessageTemplatesByFilter(string _sortColumn, string _sortDirection, bool _excludeInternal, Mandator _mandator)
        {
            string sql = "SELECT * FROM tbEmailTemplate WHERE tbMandator_ID = @p0" + (_excludeInternal ? " AND isInternal = false" : string.Empty);
            return LoadCollection<MessageTemplate>("SELECT * FROM (" + sql + ") q" + CaseQueryFilter.OrderBy(_sortColumn, _sortDirection, "boEmailTemplateId"), _mandator);
        }

        public MessageTemplate LoadMessageTemplateByBoId(string _boEmailTemplateId, Mandator _mandator)
        {
            return LoadSingle<MessageTemplate>("SELECT * FROM tbEmailTemplate WHERE boEmailTemplateId = @p0 AND tbMandator_ID = @p1", _boEmailTemplateId, _mandator);
        }

        public MessageTemplate LoadMessageTemplateById(long _templateId)
        {
            return LoadById<MessageTemplate>(_templateId);
        }

        public Description LoadLocalizedMessageTemplateSubject(MessageTemplate _messageTemplate, Locale _locale)
        {
            return LoadDescription(_messageTemplate.boTranslationIdSubject, _messageTemplate, _locale);
        }

        public Description LoadLocalizedMessageTemplateBody(MessageTemplate _messageTemplate, Locale _locale)
        {
            return LoadDescription(_messageTemplate.boTranslationIdBody, _messageTemplate, _locale);
        }

        public void SaveMessageTemplate(MessageTemplate _messageTemplate)
        {
            SaveObject(_messageTemplate);
        }

        public void SaveMessageTemplateDescription(Description _description)
        {
            SaveObject(_description);
        }

        public void DeleteMessageTemplate(MessageTemplate _messageTemplate)
        {
            DeleteObject(_messageTemplate);
        }

        public void DeleteMessageTemplateDescriptions(MessageTemplate _messageTemplate)
        {
            Execute("DELETE FROM tbDescription WHERE boDescriptionId IN (@p0, @p1) AND tbMandator_ID = @p2",
                    _messageTemplate.boTranslationIdSubject, _messageTemplate.boTranslationIdBody, _messageTemplate.mandator);
        }

        /// <summary>
        /// Counts the templates of the template's mandator with the id, other than the template.
        /// </summary>
        public int LoadMessageTemplateCountWithSameBoId(string _boMessageTemplateId, MessageTemplate _messageTemplate)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbEmailTemplate WHERE boEmailTemplateId = @p0 AND tbMandator_ID = @p1 AND tbEmailTemplate_ID <> @p2",
                                          _boMessageTemplateId, _messageTemplate.mandator, _messageTemplate.Id));
        }

        public void UpdateTranslationBoId(string _oldTranslationDescriptionBoId, string _newTranslationDescriptionBoId)
        {
            Execute("UPDATE tbDescription SET boDescriptionId = @p1 WHERE boDescriptionId = @p0", _oldTranslationDescriptionBoId, _newTranslationDescriptionBoId);
        }

        private Description LoadDescription(string _boDescriptionId, MessageTemplate _messageTemplate, Locale _locale)
        {
            return LoadSingle<Description>("SELECT * FROM tbDescription WHERE boDescriptionId = @p0 AND tbLocale_ID = @p1 AND tbMandator_ID = @p2",
                                           _boDescriptionId, _locale, _messageTemplate.mandator);
        }
    }
}
