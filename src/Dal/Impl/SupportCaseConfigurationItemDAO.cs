/*
 * Handles the links between support cases and configuration items in
 * tbSupportCaseConfigurationItem: loading one by id, listing all links of an item or of a case,
 * saving one, and deleting many at once.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class SupportCaseConfigurationItemDAO : AbstractDAO, ISupportCaseConfigurationItemDAO
    {
        public SupportCaseConfigurationItem GetById(long _id)
        {
            return LoadById<SupportCaseConfigurationItem>(_id);
        }

        public void Save(SupportCaseConfigurationItem _supportCaseConfigurationItem)
        {
            SaveObject(_supportCaseConfigurationItem);
        }

        public void DeleteSupportCaseConfigurationItems(IList _supportCaseConfigurationItems)
        {
            // One statement removes every link whose id is in the list; the list goes through
            // CaseQueryFilter.Ids and is bound as the array in @p0, and = ANY over an empty array
            // matches no row, so nothing is deleted then.
            Execute("DELETE FROM tbSupportCaseConfigurationItem WHERE tbSupportCaseConfigurationItem_ID = ANY(@p0)", CaseQueryFilter.Ids(_supportCaseConfigurationItems));
        }

        public IList LoadAllSupportCaseConfigurationItemsOfCi(ConfigurationItem _ci)
        {
            return LoadCollection<SupportCaseConfigurationItem>("SELECT * FROM tbSupportCaseConfigurationItem WHERE tbConfigurationItem_ID = @p0 ORDER BY tbSupportCaseConfigurationItem_ID", _ci);
        }

        public IList LoadAllSupportCaseConfigurationItemsOfCase(long _caseId)
        {
            return LoadCollection<SupportCaseConfigurationItem>("SELECT * FROM tbSupportCaseConfigurationItem WHERE tbSupportCase_ID = @p0 ORDER BY tbSupportCaseConfigurationItem_ID", _caseId);
        }
    }
}
