/*
 * Declares reading and writing the custom attribute groups related to one support category, both
 * passed as untyped lists.
 */
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ISupportCategoryAndCustomAttributeGroupManager
    {
        IList GetRelatedCustomAttributeGroups(SupportCategory _supportCategory);
        void SaveOrUpdateRelatedCustomAttributeGroups(SupportCategory _supportCategory, IList _customAttributeGroups);
    }
}
