/*
 * Reads and writes custom attribute templates and their localized descriptions, which live in
 * tbDescription and are linked to templates through tbCustomAttributeTemplateDescription. Several
 * list queries start from the private Filter helper, which builds a CaseQueryFilter for owner
 * class, exact mandator, hidden templates and pool visibility. Group membership is added through
 * InGroup or through a join on the group link table. Description builds a SQL expression that
 * picks a template's text in the locale, then in the fallback locale, then its business id; the
 * query methods embed it both as a column and in keyword conditions.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Custom attribute templates and their descriptions, linked by the relation table
    /// tbCustomAttributeTemplateDescription; a template's groups are in
    /// tbCustomAttributeGroupAndCustomAttributeTemplateRelation.
    /// </summary>
    public class CustomAttributeTemplateDAO : AbstractDAO, ICustomAttributeTemplateDAO
    {
        private const string DESCRIPTIONS = "SELECT d.* FROM tbDescription d JOIN tbCustomAttributeTemplateDescription m ON m.tbDescription_ID = d.tbDescription_ID WHERE m.tbCustomAttributeTemplate_ID = @p0";

        public CustomAttributeTemplate LoadCustomAttributeTemplateByFilter(string _ownerClass, string _boCustomAttributeTemplateId, Mandator _mandator)
        {
            // IS NOT DISTINCT FROM makes a null mandator match only templates without one, so a
            // template of another mandator with the same business id is not found.
            return LoadSingle<CustomAttributeTemplate>("SELECT * FROM tbCustomAttributeTemplate WHERE ownerClass = @p0 AND boCustomAttributeTemplateId = @p1 AND tbMandator_ID IS NOT DISTINCT FROM @p2",
                                                       _ownerClass, _boCustomAttributeTemplateId, _mandator);
        }

        public CustomAttributeTemplate LoadCustomAttributeTemplateById(long _tbCustomAttributeTemplateId)
        {
            return LoadById<CustomAttributeTemplate>(_tbCustomAttributeTemplateId);
        }

        /// <summary>
        /// The templates of the owner class and mandator (none for a null mandator), without hidden
        /// ones unless asked.
        /// </summary>
        public IList LoadCustomAttributeTemplatesByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden)
        {
            CaseQueryFilter filter = Filter(_ownerClass, _mandator, _includeHidden, false);
            return LoadCollection<CustomAttributeTemplate>("SELECT t.* FROM tbCustomAttributeTemplate t" + filter.Where + " ORDER BY t.displayOrder, t.boCustomAttributeTemplateId", filter.Values);
        }

        /// <summary>
        /// The templates of the group that have its owner class and mandator, in the group's display
        /// order.
        /// </summary>
        public IList LoadCustomAttributeTemplatesByCustomAttributeGroup(CustomAttributeGroup _group)
        {
            // Templates linked to the group but with a different owner class or mandator than the
            // group are left out. Ties in the group's displayOrder fall back to the business id.
            return LoadCollection<CustomAttributeTemplate>("SELECT t.* FROM tbCustomAttributeTemplate t JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID"
                                                           + " JOIN tbCustomAttributeGroup g ON g.tbCustomAttributeGroup_ID = r.tbCustomAttributeGroup_ID"
                                                           + " WHERE g.tbCustomAttributeGroup_ID = @p0 AND t.ownerClass = g.ownerClass AND t.tbMandator_ID IS NOT DISTINCT FROM g.tbMandator_ID"
                                                           + " ORDER BY r.displayOrder, t.boCustomAttributeTemplateId", _group);
        }

        /// <summary>
        /// The templates of the owner class and mandator, in the display order of the group when one
        /// is given (then only its templates), else in their own.
        /// </summary>
        public IList LoadCustomAttributeTemplatesInDisplayOrder(string _ownerClass, CustomAttributeGroup _group, Mandator _mandator, bool _onlyVisibleInPool)
        {
            // Hidden templates are always included here, whatever the caller asks for the pool
            // flag.
            CaseQueryFilter filter = Filter(_ownerClass, _mandator, true, _onlyVisibleInPool);
            if (_group == null)
            {
                return LoadCollection<CustomAttributeTemplate>("SELECT t.* FROM tbCustomAttributeTemplate t" + filter.Where + " ORDER BY t.displayOrder, t.boCustomAttributeTemplateId", filter.Values);
            }
            // This condition uses alias r, which only the joined query below provides, so it is
            // added after the no-group return.
            filter.Add("r.tbCustomAttributeGroup_ID = " + filter.P(_group));
            return LoadCollection<CustomAttributeTemplate>("SELECT t.* FROM tbCustomAttributeTemplate t JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID"
                                                           + filter.Where + " ORDER BY r.displayOrder, t.boCustomAttributeTemplateId", filter.Values);
        }

        public DataTable LoadCustomAttributeTemplatesIdsByFilter(string _ownerClass, Mandator _mandator, bool _includeHidden, bool _onlyVisibleInPool)
        {
            CaseQueryFilter filter = Filter(_ownerClass, _mandator, _includeHidden, _onlyVisibleInPool);
            // Returns only the id and business id columns, with the same filter and order as
            // LoadCustomAttributeTemplatesByFilter.
            return Query("SELECT t.tbCustomAttributeTemplate_ID, t.boCustomAttributeTemplateId FROM tbCustomAttributeTemplate t" + filter.Where + " ORDER BY t.displayOrder, t.boCustomAttributeTemplateId", filter.Values);
        }

        /// <summary>
        /// The templates of the owner class and mandator (and of the group when one is given), each
        /// with its description in the locale, else in the fallback locale, else its business id.
        /// </summary>
        public DataTable LoadCustomAttributeTemplatesWithDescription(Locale _locale, string _ownerClass, CustomAttributeGroup _customAttributeGroup, bool _includeHidden, bool _onlyVisibleInPool, Mandator _mandator, string _sortColumn, string _sortOrder, Locale _fallbackLocale)
        {
            CaseQueryFilter filter = Filter(_ownerClass, _mandator, _includeHidden, _onlyVisibleInPool);
            // The group restriction is an IN subquery rather than a join, so each template appears
            // once and the group's displayOrder plays no part.
            if (_customAttributeGroup != null) filter.Add(InGroup(filter, _customAttributeGroup.Id));
            // The computed text is aliased description, which is the name passed as the sort
            // default below.
            string sql = "SELECT t.*, " + Description(filter, _locale, _fallbackLocale) + " AS description FROM tbCustomAttributeTemplate t" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "description", 0), filter.Values);
        }

        /// <summary>
        /// The templates of the mandator (or of none), of the owner class and group when given, whose
        /// business id or description (or, with _searchAlsoInGroup, a group's business id) holds
        /// every keyword. With a group id, only the templates assigned (_isAlreadyAssigned) or not
        /// assigned to that group; without one, _isAlreadyAssigned keeps only templates of some
        /// group. The business ids of a template's groups come as the column customAttributeGroups
        /// when asked.
        /// </summary>
        public DataTable SearchCustomAttributeTemplatesWithDescriptionsByFilter(Locale _locale, string _ownerClass, CustomAttributeGroup _customAttributeGroup, bool _leftOuterJoinGroup, Mandator _mandator, string[] _keywords, bool _isAlreadyAssigned, string _customAttributeGroupId, bool _searchAlsoInGroup, bool _groupResultAndAddGroupNamesAsColumn, bool _includeHidden, bool _onlyVisibleInPool, string _sortColumn, string _sortOrder, Locale _fallbackLocale)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The description expression is built once, before any other condition. The same text
            // is reused in the select list and in each keyword condition, so it refers to the same
            // two locale placeholders each time.
            string description = Description(filter, _locale, _fallbackLocale);
            string sql = "SELECT t.*, " + description + " AS description";
            // The customAttributeGroups column lists a template's group business ids,
            // comma-separated and in alphabetical order. Either flag adds it, and it is null for a
            // template that is in no group.
            if (_leftOuterJoinGroup || _groupResultAndAddGroupNamesAsColumn)
            {
                sql += ", (SELECT string_agg(g.boCustomAttributeGroupId, ', ' ORDER BY g.boCustomAttributeGroupId) FROM tbCustomAttributeGroup g"
                       + " JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID"
                       + " WHERE r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID) AS customAttributeGroups";
            }
            // Unlike Filter, every criterion here is optional: a null mandator or owner class adds
            // no condition, and a given mandator also admits templates without one.
            if (_mandator != null) filter.Add("(t.tbMandator_ID = " + filter.P(_mandator) + " OR t.tbMandator_ID IS NULL)");
            if (_ownerClass != null) filter.Add("t.ownerClass = " + filter.P(_ownerClass));
            if (!_includeHidden) filter.Add("t.uiElement IS DISTINCT FROM " + filter.P(CustomAttributeUIElements.Hidden));
            if (_onlyVisibleInPool) filter.Add("t.visibleInPool = true");
            if (_customAttributeGroup != null) filter.Add(InGroup(filter, _customAttributeGroup.Id));
            // A group id given as text is parsed with Convert.ToInt64, which throws
            // FormatException for non-numeric text. _isAlreadyAssigned picks between IN and NOT IN
            // for that group; for example, group id 12 with _isAlreadyAssigned false keeps the
            // templates not yet in group 12.
            if (!string.IsNullOrEmpty(_customAttributeGroupId))
            {
                filter.Add((_isAlreadyAssigned ? string.Empty : "NOT ") + InGroup(filter, Convert.ToInt64(_customAttributeGroupId)));
            }
            else if (_isAlreadyAssigned)
            {
                // Without a group id, _isAlreadyAssigned set to true keeps templates linked to any
                // group. False adds no condition, so assigned and unassigned templates both come.
                filter.Add("t.tbCustomAttributeTemplate_ID IN (SELECT tbCustomAttributeTemplate_ID FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation)");
            }
            if (_keywords != null)
            {
                foreach (string keyword in _keywords)
                {
                    // Empty or null keywords are skipped, so for the keywords net, empty and vpn
                    // only two conditions are added.
                    if (string.IsNullOrEmpty(keyword)) continue;
                    // The keyword is bound as a parameter and wrapped in % on the database side,
                    // so ILIKE matches it anywhere in the text, ignoring case.
                    string like = "'%' || " + filter.P(keyword) + " || '%'";
                    string condition = "t.boCustomAttributeTemplateId ILIKE " + like + " OR " + description + " ILIKE " + like;
                    if (_searchAlsoInGroup)
                    {
                        condition += " OR EXISTS (SELECT 1 FROM tbCustomAttributeGroup g JOIN tbCustomAttributeGroupAndCustomAttributeTemplateRelation r ON r.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID"
                                     + " WHERE r.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID AND g.boCustomAttributeGroupId ILIKE " + like + ")";
                    }
                    // Each keyword becomes its own parenthesized condition, so its OR parts do not
                    // mix with the other filter conditions.
                    filter.Add("(" + condition + ")");
                }
            }
            // The FROM and WHERE clauses are appended only now, after all conditions have been
            // added, so filter.Where sees every one of them.
            return Query(filter.Sorted(sql + " FROM tbCustomAttributeTemplate t" + filter.Where, _sortColumn, _sortOrder, "description", 0), filter.Values);
        }

        public DataTable LoadAllCustomAttributeTemplateDescriptions()
        {
            return Query("SELECT l.boLocaleId, m.tbCustomAttributeTemplate_ID, d.description FROM tbCustomAttributeTemplateDescription m JOIN tbDescription d ON d.tbDescription_ID = m.tbDescription_ID"
                         + " JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID");
        }

        public IList LoadAllCustomAttributeTemplates()
        {
            return LoadCollection<CustomAttributeTemplate>("SELECT * FROM tbCustomAttributeTemplate ORDER BY tbCustomAttributeTemplate_ID");
        }

        public Description LoadCustomAttributeTemplateDescription(CustomAttributeTemplate _customAttributeTemplate, Locale _locale)
        {
            // The locale goes into @p1, after the template in @p0 that DESCRIPTIONS uses.
            return LoadSingle<Description>(DESCRIPTIONS + " AND d.tbLocale_ID = @p1", _customAttributeTemplate, _locale);
        }

        public IList LoadCustomAttributeTemplateDescriptions(CustomAttributeTemplate _customAttributeTemplate)
        {
            return LoadCollection<Description>(DESCRIPTIONS, _customAttributeTemplate);
        }

        public void SaveCustomAttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
        {
            SaveObject(_customAttributeTemplate);
        }

        public void SaveCustomAttributeTemplateDescription(Description _description)
        {
            SaveObject(_description);
        }

        public void SaveCustomAttributeTemplateDescriptionMapping(CustomAttributeTemplate _customAttributeTemplate, Description _description)
        {
            // Writes only the link row between the template and the description.
            Execute("INSERT INTO tbCustomAttributeTemplateDescription (tbCustomAttributeTemplate_ID, tbDescription_ID) VALUES (@p0, @p1)", _customAttributeTemplate, _description);
        }

        public void DeleteCustomAtttributeTemplate(CustomAttributeTemplate _customAttributeTemplate)
        {
            DeleteObject(_customAttributeTemplate);
        }

        public void DeleteCustomAtttributeTemplateDescriptionMappings(CustomAttributeTemplate _customAttributeTemplate)
        {
            // Removes only the link rows; the descriptions in tbDescription stay until
            // DeleteCustomAtttributeTemplateDescriptions removes them.
            Execute("DELETE FROM tbCustomAttributeTemplateDescription WHERE tbCustomAttributeTemplate_ID = @p0", _customAttributeTemplate);
        }

        public void DeleteCustomAtttributeTemplateDescriptions(IList _descriptions)
        {
            Execute("DELETE FROM tbDescription WHERE tbDescription_ID = ANY(@p0)", CaseQueryFilter.Ids(_descriptions));
        }

        private static CaseQueryFilter Filter(string _ownerClass, Mandator _mandator, bool _includeHidden, bool _onlyVisibleInPool)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // Add returns the filter, so the two conditions chain. IS NOT DISTINCT FROM makes a
            // null mandator match only templates without a mandator.
            filter.Add("t.ownerClass = " + filter.P(_ownerClass)).Add("t.tbMandator_ID IS NOT DISTINCT FROM " + filter.P(_mandator));
            // IS DISTINCT FROM keeps templates whose uiElement is NULL, which a plain <> would
            // drop.
            if (!_includeHidden) filter.Add("t.uiElement IS DISTINCT FROM " + filter.P(CustomAttributeUIElements.Hidden));
            if (_onlyVisibleInPool) filter.Add("t.visibleInPool = true");
            return filter;
        }

        private static string InGroup(CaseQueryFilter _filter, long _groupId)
        {
            // Builds an IN subquery on the link table; the caller can prefix NOT to turn it into a
            // non-membership test.
            return "t.tbCustomAttributeTemplate_ID IN (SELECT tbCustomAttributeTemplate_ID FROM tbCustomAttributeGroupAndCustomAttributeTemplateRelation WHERE tbCustomAttributeGroup_ID = " + _filter.P(_groupId) + ")";
        }

        /// <summary>
        /// The template's (alias t) description in the locale, else in the fallback locale, else its
        /// business id.
        /// </summary>
        private static string Description(CaseQueryFilter _filter, Locale _locale, Locale _fallbackLocale)
        {
            // min picks the smallest text by the database's ordering when a template has several
            // descriptions in one locale, and gives NULL when it has none, which lets COALESCE
            // move on.
            string select = "(SELECT min(d.description) FROM tbCustomAttributeTemplateDescription m JOIN tbDescription d ON d.tbDescription_ID = m.tbDescription_ID"
                            + " WHERE m.tbCustomAttributeTemplate_ID = t.tbCustomAttributeTemplate_ID AND d.tbLocale_ID = ";
            // Example: a template with business id SERIAL and only an English description, asked
            // for German with English as the fallback, gets the English text. With no descriptions
            // at all, it gets SERIAL.
            return "COALESCE(" + select + _filter.P(_locale) + "), " + select + _filter.P(_fallbackLocale) + "), t.boCustomAttributeTemplateId)";
        }
    }
}
