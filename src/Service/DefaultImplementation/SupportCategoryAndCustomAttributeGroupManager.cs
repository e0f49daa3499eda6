using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of the <see cref="ISupportCategoryAndCustomAttributeGroupManager"/> interface.
    /// </summary>
    public class SupportCategoryAndCustomAttributeGroupManager : ISupportCategoryAndCustomAttributeGroupManager
    {
        #region properties

        /// <summary>
        /// <see cref="ISupportCategoryAndCustomAttributeGroupDAO"/> reference
        /// </summary>
        public ISupportCategoryAndCustomAttributeGroupDAO SupportCategoryAndCustomAttributeGroupDAO { set { this.supportCategoryAndCustomAttributeGroupDAO = value; } }

        #endregion
        #region methods

        /// <summary>
        /// Setter-only dependency; every method here only forwards to it.
        /// </summary>
        private ISupportCategoryAndCustomAttributeGroupDAO supportCategoryAndCustomAttributeGroupDAO;

        /// <summary>
        /// Gets a list of related CustomAttributeGroups based on the given <see cref="SupportCategory"/>.
        /// </summary>
        public IList GetRelatedCustomAttributeGroups(SupportCategory _supportCategory)
        {
            return this.supportCategoryAndCustomAttributeGroupDAO.LoadRelatedCustomAttributeGroups(_supportCategory);
        }

        /// <summary>
        /// Saves the related CustomAttributeGroups based on the given <see cref="SupportCategory"/>.
        /// </summary>
        public void SaveOrUpdateRelatedCustomAttributeGroups(SupportCategory _supportCategory, IList _customAttributeGroups)
        {
            // How a null or empty group list is treated, and whether existing relations are
            // replaced, is decided by the DAO.
            this.supportCategoryAndCustomAttributeGroupDAO.SaveOrUpdateRelatedCustomAttributeGroups(_supportCategory, _customAttributeGroups);
        }
        #endregion
    }
}
