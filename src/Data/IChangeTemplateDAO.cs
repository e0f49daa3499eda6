/*
 * Declares change template access: load by numeric or string id, list by category and mandator,
 * save and delete.
 */
using System;
using System.Collections;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for ChangeTemplate.
    /// </summary>
    public interface IChangeTemplateDAO
    {
        Domain.ChangeTemplate LoadChangeTemplateById(long _id);

        IList LoadChangeTemplatesOfCategoryByMandator(Domain.ChangeCategory _category, Domain.Mandator _mandator);

        Domain.ChangeTemplate LoadChangeTemplateByBoChangeTemplateID(String _boChangeTemplateID);

        void Save(Domain.ChangeTemplate _changeTemplate);

        void Delete(Domain.ChangeTemplate _changeTemplate);
    }
}
