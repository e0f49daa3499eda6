using System.Collections.Generic;
using CalsaVel.Domain;
using System.Collections;

namespace CalsaVel.Service
{
    /// <summary>
    /// ICaseTypeTemplateManager Interface
    /// </summary>
    public interface ICaseTypeTemplateManager
    {
        /// <summary>
        /// Returns all case type templates as a non-typesafe list.
        /// </summary>
        IList GetAllCaseTypeTemplates();


        /// <summary>
        /// Gets a non-typesafe list of CaseTypeTemplates for the given bo ids.
        /// </summary>
        /// <param name="_boCaseTypeTemplateIds">The _bo case type template ids.</param>
        /// <returns></returns>
        IList GetCaseTypeTemplatesByBoIds(IList _boCaseTypeTemplateIds);

        /// <summary>
        /// Returns case type templates together with their descriptions in the given locale.
        /// </summary>
        System.Data.DataTable FindCaseTypeTemplatesWithDescriptionsByLocale(CalsaVel.Domain.Locale _locale);

        /// <summary>
        /// Returns the bo ids of the case type templates used by the support case with the given
        /// id.
        /// </summary>
        System.Data.DataTable FindCaseTypeTemplateBoIdsByCaseId(long _tbSupportCase_ID);
    }
}
