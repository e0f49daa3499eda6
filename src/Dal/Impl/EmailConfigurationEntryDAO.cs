using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// An entry switches the mail of a template on or off: for a user in a category, for a user
    /// (no category), or for the template's mandator (no user, no category). The most specific
    /// entry decides.
    /// </summary>
    public class EmailConfigurationEntryDAO : AbstractDAO, IEmailConfigurationEntryDAO
    {
        private const string Entries = "SELECT e.* FROM tbEmailConfigurationEntry e JOIN tbEmailTemplate t ON t.tbEmailTemplate_ID = e.tbEmailTemplate_ID";

        public EmailConfigurationEntry LoadEmailConfigurationEntry(long _id)
        {
            return LoadById<EmailConfigurationEntry>(_id);
        }

        /// <summary>
        /// The most specific entry of the user, the category and the mandator's template; throws
        /// EmptyResultDataAccessException when there is none.
        /// </summary>
        public EmailConfigurationEntry LoadEmailConfigurationEntry(string _mailTemplateName, User _user, SupportCategory _category, Mandator _mandator)
        {
            CaseQueryFilter filter = Fitting(_mailTemplateName, _user, _category, _mandator);
            return LoadSingle<EmailConfigurationEntry>(Entries + filter.Where + MostSpecificFirst + " LIMIT 1", filter.Values);
        }

        /// <summary>
        /// A null user, a category id of 0 or a null name list does not limit.
        /// </summary>
        public IList LoadEmailConfigurationEntries(User _user, long _supportCategoryId, Mandator _mandator, List<string> _mailTemplateNames)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.tbMandator_ID = " + filter.P(_mandator));
            if (_user != null) filter.Add("e.tbUser_ID = " + filter.P(_user));
            if (_supportCategoryId != 0) filter.Add("e.tbSupportCategory_ID = " + filter.P(_supportCategoryId));
            if (_mailTemplateNames != null) filter.Add("t.boEmailTemplateId = ANY(" + filter.P(_mailTemplateNames.ToArray()) + ")");
            return LoadCollection<EmailConfigurationEntry>(Entries + filter.Where + " ORDER BY t.boEmailTemplateId, e.tbEmailConfigurationEntry_ID", filter.Values);
        }

        /// <summary>
        /// One row per template of the mandator (of the names, if given): tbEmailTemplate_ID,
        /// boEmailTemplateId, isInternal and the id and value of the user's entry in the category
        /// (userCategoryMailConfiguration), of the user's entry without category
        /// (userDefaultMailConfiguration) and of the mandator's entry (mandatorMailConfiguration);
        /// NULL where there is no entry.
        /// </summary>
        public DataTable LoadAllConfigurations(User _user, long _categoryId, Mandator _mandator, List<string> _mailTemplateNames)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            string user = filter.P(_user), category = filter.P(_categoryId);
            filter.Add("t.tbMandator_ID = " + filter.P(_mandator));
            if (_mailTemplateNames != null) filter.Add("t.boEmailTemplateId = ANY(" + filter.P(_mailTemplateNames.ToArray()) + ")");
            string sql = "SELECT t.tbEmailTemplate_ID, t.boEmailTemplateId, t.isInternal"
                         + Entry("e.tbUser_ID = " + user + " AND e.tbSupportCategory_ID = " + category, "userCategoryMailConfiguration")
                         + Entry("e.tbUser_ID = " + user + " AND e.tbSupportCategory_ID IS NULL", "userDefaultMailConfiguration")
                         + Entry("e.tbUser_ID IS NULL AND e.tbSupportCategory_ID IS NULL", "mandatorMailConfiguration")
                         + " FROM tbEmailTemplate t" + filter.Where + " ORDER BY t.boEmailTemplateId";
            return Query(sql, filter.Values);
        }

        public void Save(EmailConfigurationEntry _emailConfigurationEntry)
        {
            SaveObject(_emailConfigurationEntry);
        }

        /// <summary>
        /// A null user or a category id of 0 matches the entries without user or category.
        /// </summary>
        public void DeleteEmailConfigurationEntry(string _templateName, User _user, long _supportCategoryId, Mandator _mandator)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.tbEmailTemplate_ID = e.tbEmailTemplate_ID").Add("t.boEmailTemplateId = " + filter.P(_templateName));
            filter.Add(_user == null ? "e.tbUser_ID IS NULL" : "e.tbUser_ID = " + filter.P(_user));
            filter.Add(_supportCategoryId == 0 ? "e.tbSupportCategory_ID IS NULL" : "e.tbSupportCategory_ID = " + filter.P(_supportCategoryId));
            if (_mandator != null) filter.Add("t.tbMandator_ID = " + filter.P(_mandator));
            Execute("DELETE FROM tbEmailConfigurationEntry e USING tbEmailTemplate t" + filter.Where, filter.Values);
        }

        public void CopyEmailConfigurationEntryConfigurationsToCategory(IList _sourceEmailConfigurationEntries, SupportCategory _supportCategory)
        {
            foreach (EmailConfigurationEntry source in _sourceEmailConfigurationEntries)
            {
                EmailConfigurationEntry copy = (EmailConfigurationEntry)source.TransientClone();
                copy.SupportCategory = _supportCategory;
                SaveObject(copy);
            }
        }

        /// <summary>
        /// The value of the most specific entry (of the category's mandator, if a category is
        /// given); false when there is none.
        /// </summary>
        public bool IsEmailConfigurationEnabled(string _mailTemplateName, User _user, SupportCategory _supportCategory)
        {
            CaseQueryFilter filter = Fitting(_mailTemplateName, _user, _supportCategory, _supportCategory == null ? null : _supportCategory.mandator);
            object value = Scalar("SELECT e.configurationValue FROM tbEmailConfigurationEntry e JOIN tbEmailTemplate t ON t.tbEmailTemplate_ID = e.tbEmailTemplate_ID"
                                  + filter.Where + MostSpecificFirst + " LIMIT 1", filter.Values);
            return value != null && value != DBNull.Value && Convert.ToBoolean(value);
        }

        private const string MostSpecificFirst = " ORDER BY e.tbUser_ID IS NULL, e.tbSupportCategory_ID IS NULL, e.tbEmailConfigurationEntry_ID";

        /// <summary>
        /// The entries of the template for the user or no user, and for the category or no
        /// category; a null mandator does not limit.
        /// </summary>
        private static CaseQueryFilter Fitting(string _mailTemplateName, User _user, SupportCategory _category, Mandator _mandator)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("t.boEmailTemplateId = " + filter.P(_mailTemplateName));
            filter.Add("(e.tbUser_ID = " + filter.P(_user) + " OR e.tbUser_ID IS NULL)");
            filter.Add("(e.tbSupportCategory_ID = " + filter.P(_category) + " OR e.tbSupportCategory_ID IS NULL)");
            if (_mandator != null) filter.Add("t.tbMandator_ID = " + filter.P(_mandator));
            return filter;
        }

        private static string Entry(string _condition, string _alias)
        {
            string entry = " FROM tbEmailConfigurationEntry e WHERE e.tbEmailTemplate_ID = t.tbEmailTemplate_ID AND " + _condition + " ORDER BY e.tbEmailConfigurationEntry_ID LIMIT 1)";
            return ", (SELECT e.tbEmailConfigurationEntry_ID" + entry + " AS " + _alias + "Id, (SELECT e.configurationValue" + entry + " AS " + _alias;
        }
    }
}
