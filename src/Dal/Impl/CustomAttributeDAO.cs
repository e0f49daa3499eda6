/*
 * Reads and writes custom attribute values, which are tbCustomAttribute rows that hang off a
 * header and are typed by a template in tbCustomAttributeTemplate. Most reads join the template to
 * bring along its business id, owner class or display settings. They order by header and then by
 * display order, so one header's attributes come together. Lists of headers, cases or attributes
 * are turned into one array parameter by CaseQueryFilter.Ids and matched with PostgreSQL's ANY, so
 * a whole batch needs a single statement. The more flexible LoadCustomAttributes builds its WHERE
 * clause through a CaseQueryFilter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    public class CustomAttributeDAO : AbstractDAO, ICustomAttributeDAO
    {
        public CustomAttribute GetCustomAttribute(CustomAttributeHeader _customAttributeHeader, CustomAttributeTemplate _customAttributeTemplate)
        {
            throw new NotSupportedException();
        }

        public CustomAttribute LoadCustomAttributeById(long _customAttributeId)
        {
            return LoadById<CustomAttribute>(_customAttributeId);
        }

        public List<CustomAttribute> LoadCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader)
        {
            List<CustomAttribute> result = new List<CustomAttribute>();
            // Copies the untyped list from the id-based loader into a typed list; a null header
            // throws NullReferenceException when its Id is read.
            foreach (CustomAttribute attribute in LoadCustomAttributesByCustomAttributeHeaderId(_customAttributeHeader.Id)) result.Add(attribute);
            return result;
        }

        public IList LoadCustomAttributesByCustomAttributeHeaderId(long _id)
        {
            return LoadCollection<CustomAttribute>("SELECT * FROM tbCustomAttribute WHERE tbCustomAttributeHeader_ID = @p0 ORDER BY tbCustomAttribute_ID", _id);
        }

        /// <summary>
        /// The attributes under the headers, with the business id, owner class and UI element of
        /// their templates.
        /// </summary>
        public DataTable LoadCustomAttributesByCustomAttributeHeaderIDs(IList _customAttributeHeaderIDs)
        {
            // Within a header, rows sort by the template's displayOrder and then by business id,
            // which breaks ties between equal display orders.
            return Query("SELECT a.*, t.boCustomAttributeTemplateId, t.ownerClass, t.uiElement FROM tbCustomAttribute a"
                         + " JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID"
                         + " WHERE a.tbCustomAttributeHeader_ID = ANY(@p0) ORDER BY a.tbCustomAttributeHeader_ID, t.displayOrder, t.boCustomAttributeTemplateId", CaseQueryFilter.Ids(_customAttributeHeaderIDs));
        }

        /// <summary>
        /// The attributes under the headers whose templates are of the owner class and of the
        /// mandator or of none, without hidden ones unless asked; the template's columns come with
        /// each attribute.
        /// </summary>
        public DataTable LoadCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden, bool _includeOnlyVisibleInPool)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("a.tbCustomAttributeHeader_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_customAttributeHeaderIDs)) + ")");
            filter.Add("t.ownerClass = " + filter.P(_ownerClass));
            // A null mandator adds no condition, so templates of every mandator qualify. Otherwise
            // both the mandator's own templates and those with no mandator come.
            if (_mandator != null) filter.Add("(t.tbMandator_ID = " + filter.P(_mandator) + " OR t.tbMandator_ID IS NULL)");
            // IS DISTINCT FROM is used instead of <> so that templates whose uiElement is NULL
            // still pass; a plain <> would drop them.
            if (!_includeHidden) filter.Add("t.uiElement IS DISTINCT FROM " + filter.P(CustomAttributeUIElements.Hidden));
            if (_includeOnlyVisibleInPool) filter.Add("t.visibleInPool = true");
            return Query("SELECT t.*, a.tbCustomAttribute_ID, a.tbCustomAttributeHeader_ID, a.value FROM tbCustomAttribute a"
                         + " JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID" + filter.Where
                         + " ORDER BY a.tbCustomAttributeHeader_ID, t.displayOrder, t.boCustomAttributeTemplateId", filter.Values);
        }

        /// <summary>
        /// Same query without the visible-in-pool restriction.
        /// </summary>
        public DataTable LoadCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden)
        {
            return LoadCustomAttributes(_customAttributeHeaderIDs, _ownerClass, _mandator, _includeHidden, false);
        }

        /// <summary>
        /// The attributes of the support case configuration items of the cases, with the case, the
        /// configuration item and the template's business id.
        /// </summary>
        public DataTable LoadSupportCaseConfigurationItemCustomAttributesByCaseIDs(IList _caseIDs)
        {
            // Reaches the attributes through each case configuration item's
            // tbCustomAttributeHeader_ID; items without attributes give no rows.
            return Query("SELECT s.tbSupportCase_ID, s.tbConfigurationItem_ID, s.tbSupportCaseConfigurationItem_ID, a.tbCustomAttribute_ID, a.tbCustomAttributeTemplate_ID, a.value, t.boCustomAttributeTemplateId"
                         + " FROM tbSupportCaseConfigurationItem s JOIN tbCustomAttribute a ON a.tbCustomAttributeHeader_ID = s.tbCustomAttributeHeader_ID"
                         + " JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID"
                         + " WHERE s.tbSupportCase_ID = ANY(@p0) ORDER BY s.tbSupportCase_ID, s.tbSupportCaseConfigurationItem_ID", CaseQueryFilter.Ids(_caseIDs));
        }

        public CustomAttribute LoadConfigurationItemCustomAttributeByTemplateAndID(long _ciID, string _boCustomAttributeTemplateID)
        {
            // Goes from the configuration item to its header and then picks the attribute whose
            // template has the given business id.
            return LoadSingle<CustomAttribute>("SELECT a.* FROM tbCustomAttribute a JOIN tbConfigurationItem ci ON ci.tbCustomAttributeHeader_ID = a.tbCustomAttributeHeader_ID"
                                               + " JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID"
                                               + " WHERE ci.tbConfigurationItem_ID = @p0 AND t.boCustomAttributeTemplateId = @p1", _ciID, _boCustomAttributeTemplateID);
        }

        public void SaveCustomAttribute(CustomAttribute _currentCustomAttribute)
        {
            SaveObject(_currentCustomAttribute);
        }

        public void DeleteCustomAttributes(IList _customAttributes)
        {
            // Deletes the whole batch in one statement; ids that are not present delete nothing.
            Execute("DELETE FROM tbCustomAttribute WHERE tbCustomAttribute_ID = ANY(@p0)", CaseQueryFilter.Ids(_customAttributes));
        }

        /// <summary>
        /// The values (boCustomAttributeTemplateId, tbCustomAttributeHeader_ID, value) of the
        /// attributes that the search parameters (CustomAttributeSearchParameter) name by header id
        /// and template business id.
        /// </summary>
        public DataTable LoadCustomAttributeValuesBySearchParams(IList _filterParams)
        {
            // The two lists stay parallel: position i holds the header id and the template
            // business id of the i-th search parameter. Every element must be a
            // CustomAttributeSearchParameter, because the foreach casts each one.
            List<long> headers = new List<long>();
            List<string> templates = new List<string>();
            foreach (CustomAttributeSearchParameter parameter in _filterParams)
            {
                headers.Add(parameter.customAttributeHeaderId);
                templates.Add(parameter.customAttributeBoId);
            }
            // unnest pairs the two arrays position by position into rows, and the row comparison
            // needs both parts to match. For parameters (5, color) and (7, size), header 5's size
            // attribute is not returned. An empty parameter list gives empty arrays and no rows.
            return Query("SELECT t.boCustomAttributeTemplateId, a.tbCustomAttributeHeader_ID, a.value FROM tbCustomAttribute a"
                         + " JOIN tbCustomAttributeTemplate t ON t.tbCustomAttributeTemplate_ID = a.tbCustomAttributeTemplate_ID"
                         + " WHERE (a.tbCustomAttributeHeader_ID, t.boCustomAttributeTemplateId) IN (SELECT * FROM unnest(@p0, @p1))",
                         headers.ToArray(), templates.ToArray());
        }
    }
}
