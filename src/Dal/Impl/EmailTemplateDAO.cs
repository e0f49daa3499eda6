/*
 * Loads mail templates from tbEmailTemplate, either by database id or by business id within one
 * mandator. The business id together with the mandator selects a single template.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EmailTemplateDAO : AbstractDAO, IEmailTemplateDAO
    {
        public EmailTemplate LoadEmailTemplate(long _id)
        {
            return LoadById<EmailTemplate>(_id);
        }

        public EmailTemplate LoadEmailTemplate(string _boEmailTemplateId, Mandator _mandator)
        {
            return LoadSingle<EmailTemplate>("SELECT * FROM tbEmailTemplate WHERE boEmailTemplateId = @p0 AND tbMandator_ID = @p1", _boEmailTemplateId, _mandator);
        }
    }
}
