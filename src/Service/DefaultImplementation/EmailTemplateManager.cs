/*
 * Loads e-mail templates through an injected DAO, either by database id or by template id within a
 * mandator.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class EmailTemplateManager : IEmailTemplateManager
    {
        #region Properties

        /// <summary>
        /// Injected through the public setter; the getter is protected, so only this class and
        /// subclasses read it.
        /// </summary>
        public IEmailTemplateDAO EmailTemplateDAO
        {
            protected get;
            set;
        }

        public EmailTemplate GetEmailTemplate(long _id)
        {
            return EmailTemplateDAO.LoadEmailTemplate(_id);
        }
        
        /// <summary>
        /// The template id lookup is scoped to the given mandator and passed to the DAO as is.
        /// </summary>
        public EmailTemplate GetEmailTemplate(string _boEmailTemplateId, Mandator _mandator)
        {
            return EmailTemplateDAO.LoadEmailTemplate(_boEmailTemplateId, _mandator);
        }
        #endregion Properties
    }
}
