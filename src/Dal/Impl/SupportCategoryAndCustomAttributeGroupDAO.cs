using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The custom attribute groups of a category are the rows of the relation table
    /// tbSupportCategory_tbCustomAttributeGroup.
    /// </summary>
    public class SupportCategoryAndCustomAttributeGroupDAO : AbstractDAO, ISupportCategoryAndCustomAttributeGroupDAO
    {
        public IList LoadRelatedCustomAttributeGroups(SupportCategory _supportCategory)
        {
            return LoadCollection<CustomAttributeGroup>("SELECT g.* FROM tbCustomAttributeGroup g JOIN tbSupportCategory_tbCustomAttributeGroup cg ON cg.tbCustomAttributeGroup_ID = g.tbCustomAttributeGroup_ID"
                + " WHERE cg.tbSupportCategory_ID = @p0 ORDER BY g.boCustomAttributeGroupId", _supportCategory);
        }

        /// <summary>
        /// The category's groups become those of the list (an empty list removes them all).
        /// </summary>
        public void SaveOrUpdateRelatedCustomAttributeGroups(SupportCategory _supportCategory, IList _customAttributeGroups)
        {
            Execute("DELETE FROM tbSupportCategory_tbCustomAttributeGroup WHERE tbSupportCategory_ID = @p0", _supportCategory);
            Execute("INSERT INTO tbSupportCategory_tbCustomAttributeGroup (tbSupportCategory_ID, tbCustomAttributeGroup_ID) SELECT DISTINCT @p0, unnest(@p1)", _supportCategory, CaseQueryFilter.Ids(_customAttributeGroups));
        }
    }
}
