using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
    /// <summary>
    /// Provides methods for EmailConfigurationEntries
    /// </summary>
    public interface IEmailConfigurationEntryDAO 
    {
    	/// <summary>
    	/// Loads an EmailConfigurationEntry object by its id.
    	/// </summary>
    	/// <param name="_id">Email configuration entry id to load.</param>
    	/// <returns>Email configuration entry object corresponding to the provided id.</returns>
    	EmailConfigurationEntry LoadEmailConfigurationEntry(long _id);

		/// <summary>
		/// Loads an EmailConfigurationEntry object through a filter.
		/// </summary>
		/// <param name="_mailTemplateName">Mail template name.</param>
		/// <param name="_user">User assigned to the email.</param>
        /// <param name="_category">Support category.</param>
        /// <param name="_mandator">The mandator. (May be set to NULL.)</param>
		/// <returns>Email configuration entry object</returns>
        EmailConfigurationEntry LoadEmailConfigurationEntry(string _mailTemplateName, User _user, SupportCategory _category, Mandator _mandator);

    	/// <summary>
    	/// Loads all EmailConfigurationEntry objects for a given user and support category through a filter.
    	/// </summary>
    	/// <param name="_user">User assigned to the email.</param>
        /// <param name="_supportCategoryId">Support category id.</param>
        /// <param name="_mandator">The mandator to load table rows for.</param>
    	/// <returns>Email configuration entry object</returns>
        IList LoadEmailConfigurationEntries(User _user, long _supportCategoryId, Mandator _mandator, List<string> _mailTemplateNames);

		/// <summary>
		/// Loads all email settings from the database into a DataTable.
		/// </summary>
		/// <param name="_user"></param>
		/// <param name="_categoryId"></param>
		/// <param name="_mandator"></param>
		/// <returns></returns>
        DataTable LoadAllConfigurations(User _user, long _categoryId, Mandator _mandator, List<string> _mailTemplateNames);

        /// <summary>
        /// Saves an email configuration entry to the DB.
        /// </summary>
        /// <param name="_emailConfigurationEntry">Email configuration entry object to save.</param>
        void Save(EmailConfigurationEntry _emailConfigurationEntry);

        /// <summary>
        /// Deletes a certain email configuration entry to the DB. The category may be null if it
        /// has not been provided in the manager service and may not be stored in the DB consequently.
        /// 
        /// </summary>
        /// <param name="_templateName">Email template name.</param>
        /// <param name="_user">Corresponding user.</param>
        /// <param name="_supportCategoryId">Corresponding support category if available or null.</param>
        /// <param name="_mandator">(May be null) corresponding mandator object.</param>
        void DeleteEmailConfigurationEntry(string _templateName, User _user, long _supportCategoryId, Mandator _mandator);

        /// <summary>
        /// Copies the given email configuration list to the specified category.
        /// </summary>
        /// <param name="_sourceEmailConfigurationEntries">Source list of EmailConfigurationEntry instances.</param>
        /// <param name="_supportCategory">Target support category.</param>
        void CopyEmailConfigurationEntryConfigurationsToCategory(IList _sourceEmailConfigurationEntries, SupportCategory _supportCategory);

        /// <summary>
        /// Checks in the db if an email configuration is enabled for the given user and category.
        /// </summary>
        /// <param name="_mailTemplateName">Email template name.</param>
        /// <param name="_user">Corresponding user.</param>
        /// <param name="_supportCategory">(May be null) corresponding support category.</param>
        /// <returns>True if email configuration is enabled, false otherwise.</returns>
        bool IsEmailConfigurationEnabled(string _mailTemplateName, User _user, SupportCategory _supportCategory);
    }
}
