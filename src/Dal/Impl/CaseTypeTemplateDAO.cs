/*
 * Reads case type templates in four ways: all of them, those with given bo ids, all of them with a
 * locale's description, and the bo ids of the case types linked to one case.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseTypeTemplateDAO : AbstractDAO, ICaseTypeTemplateDAO
    {
        public IList LoadAllCaseTypeTemplates()
        {
            return LoadCollection<CaseTypeTemplate>("SELECT * FROM tbCaseTypeTemplate ORDER BY boCaseTypeTemplateId");
        }

        public IList LoadCaseTypeTemplatesByBoIds(IList _boCaseTypeTemplateIds)
        {
            // The items are copied into a string array that is bound as one array value, so each
            // item must be a string; an empty list matches no rows.
            string[] boIds = new string[_boCaseTypeTemplateIds.Count];
            _boCaseTypeTemplateIds.CopyTo(boIds, 0);
            // The cast to object keeps the array as the single value of @p0, instead of it being
            // taken as the whole argument list.
            return LoadCollection<CaseTypeTemplate>("SELECT * FROM tbCaseTypeTemplate WHERE boCaseTypeTemplateId = ANY(@p0) ORDER BY boCaseTypeTemplateId", (object)boIds);
        }

        /// <summary>
        /// Every template with its description in the locale (the description row whose
        /// boDescriptionId is the template's bo id).
        /// </summary>
        public DataTable FindCaseTypeTemplatesWithDescriptionsByLocale(Locale _locale)
        {
            // The locale sits in the join condition, not in WHERE, so templates with no
            // description in that locale still appear, with a NULL description.
            return Query("SELECT t.*, d.description FROM tbCaseTypeTemplate t LEFT JOIN tbDescription d ON d.boDescriptionId = t.boCaseTypeTemplateId AND d.tbLocale_ID = @p0"
                         + " ORDER BY t.boCaseTypeTemplateId", _locale);
        }

        public DataTable FindCaseTypeTemplateBoIdsByCaseId(long _tbSupportCase_ID)
        {
            return Query("SELECT t.boCaseTypeId FROM tbCaseType t JOIN tbSupportCaseAndCaseType r ON r.tbCaseType_ID = t.tbCaseType_ID WHERE r.tbSupportCase_ID = @p0",
                         _tbSupportCase_ID);
        }
    }
}
