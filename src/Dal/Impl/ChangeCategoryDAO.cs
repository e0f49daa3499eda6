/*
 * Loads change categories by id, lists a mandator's categories, and finds the mandator's category
 * whose number is ChangeCategory.CATEGORY_AUTO.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ChangeCategoryDAO : AbstractDAO, IChangeCategoryDAO
    {
        public ChangeCategory LoadChangeCategoryById(long _id)
        {
            return LoadById<ChangeCategory>(_id);
        }

        public IList GetAllChangeCategories(Mandator _mandator)
        {
            // Sorting by category and then by id keeps rows that share a category number in a
            // fixed order.
            return LoadCollection<ChangeCategory>("SELECT * FROM tbChangeCategory WHERE tbMandator_ID = @p0 ORDER BY category, tbChangeCategory_ID", _mandator);
        }

        /// <summary>
        /// The mandator's category 0 (automatic changes).
        /// </summary>
        public ChangeCategory getChangeCategory0(Mandator _mandator)
        {
            return LoadSingle<ChangeCategory>("SELECT * FROM tbChangeCategory WHERE tbMandator_ID = @p0 AND category = @p1", _mandator, ChangeCategory.CATEGORY_AUTO);
        }
    }
}
