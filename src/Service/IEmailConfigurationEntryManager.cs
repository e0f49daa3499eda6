/*
 * Declares e-mail configuration entries keyed by template name and User, optionally scoped to a
 * SupportCategory. Entries can be found by id, listed as DataTables, saved, or created or updated
 * from raw ids and a bool value. They can also be deleted, applied to subcategories, copied to
 * another Mandator, and checked for whether a template is enabled.
 */
using System.Collections.Generic;
using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	public interface IEmailConfigurationEntryManager
	{
		EmailConfigurationEntry GetEmailConfigurationEntry(long _id);
		EmailConfigurationEntry GetEmailConfigurationEntry(string _mailTemplateName, User _user, SupportCategory _category);
		EmailConfigurationEntry GetEmailConfigurationEntry(string _mailTemplateName, User _user);

		DataTable GetAllConfigurations(User _user, List<string> _mailTemplateNames);
		DataTable GetAllConfigurations(User _user, long _categoryId, List<string> _mailTemplateNames);

		void Save(EmailConfigurationEntry _emailConfigurationEntry);
		void SaveOrCreate(long _emailConfigurationEntryId, User _user, long _emailTemplateId, long _supportCategoryId, bool _value);
		void DeleteEmailConfigurationEntries(List<string> _mailTemplateNames, User _user, long _supportCategoryId);
		void ApplyEmailConfigurationsToSubcategories(List<string> _mailTemplateNames, User _user, long _supportCategoryId);
		void CopyCurrentMandatorSettingsToMandator(Mandator _mandator);
		bool IsEmailConfigurationEnabled(string _mailTemplateName, User _user, SupportCategory _supportCategory);
	}
}
