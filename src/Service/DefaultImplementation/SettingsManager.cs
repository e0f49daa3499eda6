using System;
using System.Collections;
using System.Globalization;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using System.Collections.Generic;

namespace CalsaVel.Service.DefaultImplementation
{
    ///<summary>
    /// Manager for managing settings
    ///</summary>
    public class SettingsManager : ISettingsManager
    {
        #region properties

        /// <summary>
        /// MandatorDAO reference
        /// </summary>
        public IMandatorDAO MandatorDAO { get; set; }

        /// <summary>
        /// MessageTemplateDAO reference
        /// </summary>
        public IMessageTemplateDAO MessageTemplateDAO { get; set; }

        /// <summary>
        /// GlobalSettingsDAO reference
        /// </summary>
        public IGlobalSettingsDAO GlobalSettingsDAO { get; set; }

        ///<summary>
        /// Role Manager reference
        ///</summary>
        public IRoleManager RoleManager { get; set; }

        ///<summary>
        /// Role Right Manager reference
        ///</summary>
        public IRoleRightManager RoleRightManager { get; set; }

        ///<summary>
        /// User Role Manager reference
        ///</summary>
        public IUserRoleManager UserRoleManager { get; set; }

        ///<summary>
        /// User Context Manager reference
        ///</summary>
        public IUserContextManager UserContextManager { get; set; }

        ///<summary>
        /// MessageTemplateManager
        ///</summary>
        public IMessageTemplateManager MessageTemplateManager { get; set; }

        ///<summary>
        /// EmailConfigurationEntryManager
        ///</summary>
        public IEmailConfigurationEntryManager EmailConfigurationEntryManager { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Load the global settings
        /// </summary>
        public GlobalSettings LoadGlobalSettings()
        {
            // Global settings are one record looked up by the business id "default".
            return GlobalSettingsDAO.LoadByBoId("default");
        }

        /// <summary>
        /// Save global settings
        /// </summary>
        public void SaveGlobalSettings(GlobalSettings _globalSettings)
        {
            GlobalSettingsDAO.Save(_globalSettings);
        }

        /// <summary>
        /// Load all mandators
        /// </summary>
        public IList LoadAllMandators()
        {
            return MandatorDAO.LoadAllMandators();
        }

        /// <summary>
        /// Load a mandator by id
        /// </summary>
        public Mandator LoadMandatorById(string _id)
        {
            // Convert.ToInt64 throws FormatException for non-numeric text and OverflowException
            // outside the long range; a null string gives 0.
            return MandatorDAO.LoadMandatorById(Convert.ToInt64(_id));
        }

        /// <summary>
        /// Save a mandator
        /// </summary>
        [Transaction(TransactionPropagation.Required)]
        public void SaveMandator(Mandator _mandator)
        {
            // Must be read before Save makes the mandator persistent; read afterwards it would be
            // false, and setup would never run.
            bool isNew = !_mandator.isPersistent();

            MandatorDAO.Save(_mandator);

            if (isNew)
            {
                // With Required propagation, setup shares the transaction opened for SaveMandator.
                SetUpNewMandator(_mandator);
            }
        }
        /// <summary>
        /// This method sets up a new Mandator, it creates a new role which has all the rights
        /// and the email templates are copied from the default mandator email templates
        /// The user who creates the mandator will also have this new admin role
        /// </summary>
        /// <param name="_mandator">The mandator which we are going to setup</param>
        [Transaction(TransactionPropagation.Required)]
        public virtual void SetUpNewMandator(Mandator _mandator)
        {
            // Role id and description are both "<mandator description> Administrator", formatted
            // with the current culture.
            string role = string.Format(CultureInfo.CurrentCulture, "{0} Administrator", _mandator.description);
            Role r = new Role();
            r.boRoleId = role;
            r.description = role;
            r.mandator = _mandator;
            r.isCustomerRole = false;
            IList selectedRights = new ArrayList();
            // Grants every available right except those whose id contains "User.External" or
            // "Case.AssignSupportTeam.Required"; the match is a substring test, not an exact one.
            IList rights = RoleRightManager.GetAvailableRoleRights(new ArrayList());
            foreach (Right rr in rights)
            {
                if (!rr.boRightId.Contains("User.External") && !rr.boRightId.Contains("Case.AssignSupportTeam.Required"))
                {
                    selectedRights.Add(rr.Id);
                }
            }

            // The role is saved first so r.Id exists when it is assigned to the current user at
            // the end.
            RoleManager.SaveRole(r, selectedRights);

            //copy the default mandators email templates to the new mandator
            CopyEmailTemplatesToMandator(_mandator);

            // copy the e-mail configuration settings of the current mandator to the new mandator
            EmailConfigurationEntryManager.CopyCurrentMandatorSettingsToMandator(_mandator);

            UserRoleManager.AssignRoleToUser(UserContextManager.CurrentUser, r.Id);
        }

        private void CopyEmailTemplatesToMandator(Mandator _mandator)
        {
            // Source templates are read in ascending tbEmailTemplate_ID order, and only internal
            // ones are copied.
            IList defaultEmailTemplates = MessageTemplateManager.GetAllMessageTemplatesByFilter("tbEmailTemplate_ID", "ASC");
            foreach (MessageTemplate defaultEmailTemplate in defaultEmailTemplates)
            {
                if (defaultEmailTemplate.isInternal)
                {
                    //e-mail template (can either be internal or external)
                    MessageTemplate et = new MessageTemplate();
                    et.boMessageTemplateId = defaultEmailTemplate.boMessageTemplateId;
                    et.isInternal = defaultEmailTemplate.isInternal;
                    et.mandator = _mandator;

                    // Subject and body are taken only in the new mandator's default locale; other
                    // locales are not copied.
                    Locale englishLocale = _mandator.defaultLocale;

                    Description subject = MessageTemplateManager.GetMessageTemplateSubject(defaultEmailTemplate, englishLocale);
                    Description body = MessageTemplateManager.GetMessageTemplateBody(defaultEmailTemplate, englishLocale);
                    // Id is reset to 0 and mandator switched so the loaded descriptions are saved
                    // for the new mandator, not over the source template's rows.
                    body.Id = 0;
                    subject.Id = 0;
                    subject.mandator = _mandator;
                    body.mandator = _mandator;

                    MessageTemplateDAO.SaveMessageTemplate(et);
                    MessageTemplateDAO.SaveMessageTemplateDescription(subject);
                    MessageTemplateDAO.SaveMessageTemplateDescription(body);
                }
            }
        }
        #endregion
    }
}
