/*
 * Loads a change category by id, lists every category of a mandator, and returns one category for
 * a mandator through getChangeCategory0.
 */
using System.Collections;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for ChangeCategory.
    /// </summary>
    public interface IChangeCategoryDAO
    {
        Domain.ChangeCategory LoadChangeCategoryById(long _id);

        System.Collections.IList GetAllChangeCategories(Domain.Mandator _mandator);

        Domain.ChangeCategory getChangeCategory0(Domain.Mandator _mandator);
    }
}
