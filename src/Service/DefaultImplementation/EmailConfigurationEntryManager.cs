using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Summary description for EmailConfigurationEntryManager.
    /// </summary>
    public class EmailConfigurationEntryManager : IEmailConfigurationEntryManager
    {
        /// <summary>
        /// CalsaVel.Service.IUserContextManager instance - resolved with Spring.
        /// </summary>
        public IUserContextManager UserContextManager { get; set; }
        /// <summary>
        /// CalsaVel.Service.ISupportCategoryManager instance - resolved with Spring.
        /// </summary>
        public ISupportCategoryManager SupportCategoryManager { get; set; }
        /// <summary>
        /// CalsaVel.Service.IEmailTemplateManager instance - resolved with Spring.
        /// </summary>
        public IEmailTemplateManager EmailTemplateManager { get; set; }
        /// <summary cref="IEmailConfigurationEntryDAO">
        /// Instance of IEmailConfigurationEntryDAO.
        /// />
        /// </summary>
        public IEmailConfigurationEntryDAO EmailConfigurationEntryDAO { get; set; }

        private readonly ILog log = LogManager.GetLogger(typeof(EmailConfigurationEntryManager));

        /// <summary>
        /// Gets the current mandator of the logged on user.
        /// </summary>
        protected Mandator CurrentMandator
        {
            // Resolved on every access, so it follows the role the current user has active at call
            // time rather than a value fixed when this manager is built.
            get { return UserContextManager.CurrentUser.currentRole.mandator; }
        }

        /// <summary>
        /// Returns the fitting EmailConfiguration.
        /// </summary>
        /// <param name="_id">ID</param>
        /// <returns>Fitting EmailConfiguration</returns>
        public EmailConfigurationEntry GetEmailConfigurationEntry(long _id)
        {
            return EmailConfigurationEntryDAO.LoadEmailConfigurationEntry(_id);
        }

        /// <summary>
        /// Returns the fitting EmailConfiguration. If no EmailConfigurationEntry is available the one of the mandator is returned.
        /// </summary>
        /// <param name="_mailTemplateName">Email template name</param>
        /// <param name="_user">CalsaVel.Domain.User instance</param>
        /// <param name="_category">CalsaVel.Domain.SupportCategory instance</param>
        /// <returns>Fitting EmailConfiguration</returns>
        public EmailConfigurationEntry  GetEmailConfigurationEntry(string _mailTemplateName, User _user, SupportCategory _category)
        {
            // The mandator comes from the category, not from the logged-on user, so a category of
            // another mandator resolves against that mandator's defaults. A null category fails
            // here.
            return GetEmailConfiguration(_mailTemplateName, _user, _category, _category.mandator);
        }

        /// <summary>
        /// Returns the fitting EmailConfiguration. If no EmailConfigurationEntry is available the one of the mandator is returned.
        /// </summary>
        /// <param name="_mailTemplateName">Email template name</param>
        /// <param name="_user">CalsaVel.Domain.User instance</param>
        /// <returns>Fitting EmailConfiguration</returns>
        public EmailConfigurationEntry GetEmailConfigurationEntry(string _mailTemplateName, User _user)
        {
            // No category is passed, so only category-independent entries of the current user's
            // mandator are considered.
            return GetEmailConfiguration(_mailTemplateName, _user, null, CurrentMandator);
        }

        /// <summary>
        /// Returns DataTable containing details for all (active) settings.
        /// </summary>
        /// <param name="_user">The current user object</param>
        /// <param name="_mailTemplateNames">A list of email template names to include in the data table</param>
        /// <returns>DataTable containing details for all (active) settings</returns>
        public DataTable GetAllConfigurations(User _user, List<string> _mailTemplateNames)
        {
            // Category id 0 is passed on to the DAO as "no category".
            return GetAllConfigurations(_user, 0, _mailTemplateNames);
        }

        /// <summary>
        /// Returns DataTable containing details for all (active) settings.
        /// </summary>
        /// <param name="_user">The current user object</param>
        /// <param name="_categoryId">The id of the category (optional)</param>
        /// <param name="_mailTemplateNames">A list of mail templates to include in the datatable</param>
        /// <returns>DataTable containing details for all (active) settings</returns>
        public DataTable GetAllConfigurations(User _user, long _categoryId, List<string> _mailTemplateNames)
        {
            return EmailConfigurationEntryDAO.LoadAllConfigurations(_user, _categoryId, CurrentMandator, _mailTemplateNames);
        }

        /// <summary>
        /// Saves an <see cref="EmailConfigurationEntry"/> instance to the database.
        /// </summary>
        /// <param name="_emailConfigurationEntry">The email template association to save</param>
        public void Save(EmailConfigurationEntry _emailConfigurationEntry)
        {
            EmailConfigurationEntryDAO.Save(_emailConfigurationEntry);
        }

        /// <summary cref="IEmailConfigurationEntryManager.SaveOrCreate(long, User, long, long, bool)">
        /// <see cref="IEmailConfigurationEntryManager.SaveOrCreate(long, User, long, long, bool)"/>
        /// </summary>
        public void SaveOrCreate(long _emailConfigurationEntryId, User _user, long _emailTemplateId, long _supportCategoryId, bool _value)
        {
            // Starts from a new, non-persistent entry; it stays that way when the id is 0 or the
            // lookup finds nothing, and the create branch below then fills it in.
            EmailConfigurationEntry tmp_emailConfigurationEntryToSave = new EmailConfigurationEntry();
            if (_emailConfigurationEntryId != 0)
            {
                try
                {
                    tmp_emailConfigurationEntryToSave = GetEmailConfigurationEntry(_emailConfigurationEntryId);

                }
                catch (EmptyResultDataAccessException ex)
                {
                    log.Debug("Could not get EmailConfigurationEntry for ID = " + _emailConfigurationEntryId, ex);
                }
            }

            // User, template and category are set only for new entries; an existing entry keeps
            // its associations and only its value changes.
            if (!tmp_emailConfigurationEntryToSave.isPersistent())
            {
                log.Debug("Creating new EmailConfigurationEntry.");
               
                tmp_emailConfigurationEntryToSave.User = _user;

                try
                {
                    tmp_emailConfigurationEntryToSave.EmailTemplate = EmailTemplateManager.GetEmailTemplate(_emailTemplateId);
                }
                catch (Exception ex)
                {
                    log.Error("Could not get email template with ID " + _emailTemplateId, ex);
                    // Rethrown so that no entry is saved without a template.
                    throw;
                }
                // Category id 0 means the setting is not bound to a category, so SupportCategory
                // stays unset.
                if (_supportCategoryId != 0)
                {
                    try
                    {
                        tmp_emailConfigurationEntryToSave.SupportCategory = SupportCategoryManager.GetSupportCategoryById(_supportCategoryId);

                    }
                    catch (Exception ex)
                    {
                        log.Error("Could not get support category with ID " + _supportCategoryId, ex);
                        throw;
                    }
                }
            }

            // Set for both new and existing entries.
            tmp_emailConfigurationEntryToSave.ConfigurationValue = _value;
            this.Save(tmp_emailConfigurationEntryToSave);
        }


        /// <summary cref="IEmailConfigurationEntryManager.DeleteEmailConfigurationEntries(List{string}, User, long)">
        /// <see cref="IEmailConfigurationEntryManager.DeleteEmailConfigurationEntries(List{string}, User, long)"/>
        /// </summary>
        [Transaction]
        public void DeleteEmailConfigurationEntries(List<string> _mailTemplateNames, User _user, long _supportCategoryId)
        {
            // Each template name is deleted separately, all inside one transaction. A null list
            // throws before anything is deleted.
            foreach (string emailTemplateNames in _mailTemplateNames)
            {
                EmailConfigurationEntryDAO.DeleteEmailConfigurationEntry(emailTemplateNames, _user, _supportCategoryId, CurrentMandator);
            }
        }

        /// <summary>
        /// Applies all settings to all subcasteogories.
        /// </summary>
        /// <param name="_mailTemplateNames">The mail templates to consider</param>
        /// <param name="_user">The user</param>
        /// <param name="_supportCategoryId">The the target support category</param>
        [Transaction]
        public void ApplyEmailConfigurationsToSubcategories(List<string> _mailTemplateNames, User _user, long _supportCategoryId)
        {
          
            // Decides which child categories the user can see, and that set is also what the
            // recursion walks.
            bool tmp_hasCaseAdminMode = UserContextManager.CurrentPrincipal.IsInRole("Case.AdminMode");

            //first load all available base category settings,
            //including base definition at mandator level that are not really saved yet
            SupportCategory tmp_baseCategory = SupportCategoryManager.GetSupportCategoryById(_supportCategoryId);
            // The source settings are loaded once and reused for every descendant, so every level
            // gets the base category's values, not its parent's.
            IList tmp_sourceEmailConfigurationEntries = GetEmailConfigurationEntryList(_user, _supportCategoryId, _mailTemplateNames);

            //load all child categories
            IList tmp_ancestorCategories = SupportCategoryManager.GetChildCategoriesByUser(_user, tmp_baseCategory, tmp_hasCaseAdminMode, false);

            foreach (SupportCategory tmp_childCategory in tmp_ancestorCategories)
            {
                // The base category itself is not changed; only its descendants are.
                RecursivelyApplySettingsToCategory(_mailTemplateNames, tmp_sourceEmailConfigurationEntries, tmp_childCategory, _user, tmp_hasCaseAdminMode);
            }
        }

        /// <summary>
        /// Copies all settings of the source user's current mandator to all settings of the provided mandator.
        /// </summary>
        /// <param name="_mandator">The target mandator</param>
        public void CopyCurrentMandatorSettingsToMandator(Mandator _mandator)
        {
            // A null user, category 0 and a null template list are passed to the DAO as "no
            // restriction", so this loads the settings of the current mandator.
            IList tmp_settingsList = GetEmailConfigurationEntryList(null, 0, null);

            foreach (EmailConfigurationEntry tmp_setting in tmp_settingsList)
            {
                // Each setting is pointed at the target mandator's template with the same
                // BoEmailTemplateId; the cloned entry would otherwise still reference the source
                // mandator's template.
                EmailTemplate tmp_newEmailTemplate = EmailTemplateManager.GetEmailTemplate(tmp_setting.EmailTemplate.BoEmailTemplateId, _mandator);

                // TransientClone gives a new, not yet persistent entry, so Save inserts a copy and
                // the source setting stays unchanged.
                EmailConfigurationEntry tmp_newSetting = (EmailConfigurationEntry)tmp_setting.TransientClone();
                tmp_newSetting.EmailTemplate = tmp_newEmailTemplate;
                Save(tmp_newSetting);
            }
        }

        /// <summary cref="IEmailConfigurationEntryManager.IsEmailConfigurationEnabled(string, User, SupportCategory)">
        /// <see cref="IEmailConfigurationEntryManager.IsEmailConfigurationEnabled(string, User, SupportCategory)"/>
        /// </summary>
        public bool IsEmailConfigurationEnabled(string _mailTemplateName, User _user, SupportCategory _supportCategory)
        {
            return EmailConfigurationEntryDAO.IsEmailConfigurationEnabled(_mailTemplateName, _user, _supportCategory);
        }

        /// <summary>
        /// Search for email configuration defintions.
        /// </summary>
        /// <param name="_user">The active user (optional).</param>
        /// <param name="_supportCategoryId">The id of the support category the settings are bound to (-1 indicates no summary category).</param>
        /// <param name="_mailTemplateNames">The mail templates to consider</param>       
        /// <returns>List of search results.</returns>
        public IList GetEmailConfigurationEntryList(User _user, long _supportCategoryId, List<string> _mailTemplateNames)
        {
            IList tmp_list = EmailConfigurationEntryDAO.LoadEmailConfigurationEntries(_user, _supportCategoryId, CurrentMandator, _mailTemplateNames);
            return tmp_list;
        }

        /// <summary>
        /// Gets the email configuration for the provided email template name, user and support category, or if no (personal) value is defined the mandator's setting.
        /// </summary>
        /// <param name="_mailTemplateName">Mail template name</param>
        /// <param name="_user">User </param>
        /// <param name="_category">Support category</param>
        /// <param name="_mandator">Mandator</param>
        /// <returns>The email configuration entry</returns>
        protected EmailConfigurationEntry GetEmailConfiguration(string _mailTemplateName, User _user, SupportCategory _category, Mandator _mandator)
        {
            return EmailConfigurationEntryDAO.LoadEmailConfigurationEntry(_mailTemplateName, _user, _category, _mandator);
        }

        /// <summary>
        /// Recursively applies settings to the provided category and its children.
        /// </summary>
        /// <param name="_mailTemplateNames">The list of mail templates to consider</param>
        /// <param name="_sourceEmailConfigurationEntries">The source email configuration entries to apply to the provided category</param>
        /// <param name="_supportCategory">The target category to apply the settings to.</param>
        /// <param name="_user">The user. Can be null.</param>
        /// <param name="_hasCaseAdminMode">CaseAdminMode check result</param>
        protected void RecursivelyApplySettingsToCategory(List<string> _mailTemplateNames, IList _sourceEmailConfigurationEntries, SupportCategory _supportCategory, User _user, bool _hasCaseAdminMode)
        {
            // Existing settings for these templates are removed first, so the copy replaces them
            // instead of adding duplicates. A category with no source settings ends up with none.
            DeleteEmailConfigurationEntries(_mailTemplateNames, _user, _supportCategory.Id);

            if (_sourceEmailConfigurationEntries.Count > 0)
            {
                // Skipped when the list is empty; the delete above still applies.
                EmailConfigurationEntryDAO.CopyEmailConfigurationEntryConfigurationsToCategory(_sourceEmailConfigurationEntries, _supportCategory);
            }

            //load child categories
            IList tmp_ancestorCategories = SupportCategoryManager.GetChildCategoriesByUser(_user, _supportCategory, _hasCaseAdminMode, false);

            foreach (SupportCategory tmp_childCategory in tmp_ancestorCategories)
            {
                // Recursion depth follows category nesting; a cycle in the category tree would not
                // end.
                RecursivelyApplySettingsToCategory(_mailTemplateNames, _sourceEmailConfigurationEntries, tmp_childCategory, _user, _hasCaseAdminMode);
            }
        }
    }
}
