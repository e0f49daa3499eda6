using CalsaVel.Domain;

namespace CalsaVel.Data
{
    /// <summary>
    /// Defines which set of categories should be returned by method LoadSupportCategoriesByMandator
    /// </summary>
    public enum SupportCategoryDAOFilterMode
    {
        /// <summary>
        /// Load all existing support categories from database
        /// </summary>
        AllCategories,
        /// <summary>
        /// Load the user's support categories by his defined support categories or by the support teams he is assigned to
        /// </summary>
        UserCategories,
    }
}
