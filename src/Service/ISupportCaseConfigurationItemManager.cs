/*
 * Declares loading, saving and deleting the links between support cases and configuration items,
 * with lookups by case, by case ID or by configuration item.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ISupportCaseConfigurationItemManager
    {
        SupportCaseConfigurationItem GetById(long id);

        void Save(SupportCaseConfigurationItem supportCaseConfigurationItem);
        /// <summary>
        /// This overload also takes an untyped list of custom attributes with the link.
        /// </summary>
        void Save(SupportCaseConfigurationItem supportCaseConfigurationItem, IList customAttributes);
        IList LoadAllSupportCaseConfigurationItemsOfCase(Case _case);

        IList LoadAllSupportCaseConfigurationItemsOfCase(long _caseId);

        /// <summary>
        /// Returns a typed List, while the two case lookups return an untyped IList.
        /// </summary>
        List<SupportCaseConfigurationItem> LoadAllSupportCaseConfigurationItemsOfCi(
            ConfigurationItem _ci);

        /// <summary>
        /// Deletion comes in two forms: by a list of link IDs here, or by a list of the link
        /// objects below.
        /// </summary>
        void DeleteByIDList(IList supportCaseConfigurationItemIdList);

        void DeleteByCollection(IList _supportCaseConfigurationItems);
    }
}
