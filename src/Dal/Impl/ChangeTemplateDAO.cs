/*
 * Loads change templates by id or by bo id, lists a category's templates for a mandator ordered by
 * title, and saves or deletes single templates through AbstractDAO helpers.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ChangeTemplateDAO : AbstractDAO, IChangeTemplateDAO
    {
        public ChangeTemplate LoadChangeTemplateById(long _id)
        {
            return LoadById<ChangeTemplate>(_id);
        }

        public IList LoadChangeTemplatesOfCategoryByMandator(ChangeCategory _category, Mandator _mandator)
        {
            // The category is bound as @p0 and the mandator as @p1, matching the order of the
            // arguments.
            return LoadCollection<ChangeTemplate>("SELECT * FROM tbChangeTemplate WHERE tbChangeCategory_ID = @p0 AND tbMandator_ID = @p1 ORDER BY title", _category, _mandator);
        }

        public ChangeTemplate LoadChangeTemplateByBoChangeTemplateID(String _boChangeTemplateID)
        {
            return LoadSingle<ChangeTemplate>("SELECT * FROM tbChangeTemplate WHERE boChangeTemplateId = @p0", _boChangeTemplateID);
        }

        public void Save(ChangeTemplate _changeTemplate)
        {
            SaveObject(_changeTemplate);
        }

        public void Delete(ChangeTemplate _changeTemplate)
        {
            DeleteObject(_changeTemplate);
        }
    }
}
