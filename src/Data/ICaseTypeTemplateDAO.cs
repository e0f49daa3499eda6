/*
 * Loads case type templates all at once or by a list of string ids, and returns DataTables of
 * templates with descriptions for one locale, or of template string ids for one numeric case id.
 */
using System.Collections;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for CaseTypeTemplate.
    /// </summary>
    public interface ICaseTypeTemplateDAO
    {
        IList LoadAllCaseTypeTemplates();
        IList LoadCaseTypeTemplatesByBoIds(IList _boCaseTypeTemplateIds);

        DataTable FindCaseTypeTemplatesWithDescriptionsByLocale(Domain.Locale _locale);
        DataTable FindCaseTypeTemplateBoIdsByCaseId(long _tbSupportCase_ID);
    }
}
