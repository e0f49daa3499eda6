/*
 * Reads, saves and deletes the items of service calls, and builds the report table that joins each
 * item to its configuration item.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ServiceCallItemDAO : AbstractDAO, IServiceCallItemDAO
    {
        public ServiceCallItem LoadById(long _id)
        {
            return LoadById<ServiceCallItem>(_id);
        }

        /// <summary>
        /// The items of the service call of the type (all types when none is given), with their
        /// configuration item, cut to the first _topNumber rows.
        /// </summary>
        public DataTable LoadServiceReportData(ServiceCall _call, string _serviceCallItemType, string _sortColumn, string _sortOrder, int _topNumber)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("i.tbServiceCall_ID = " + filter.P(_call.Id));
            // A null or empty type adds no condition, so items of every discriminator are listed.
            if (!string.IsNullOrEmpty(_serviceCallItemType)) filter.Add("i.discriminator = " + filter.P(_serviceCallItemType));
            // The LEFT JOIN keeps items without a configuration item; their boConfigurationItemId
            // and configurationItemName come back null.
            string sql = "SELECT i.*, ci.boConfigurationItemId, ci.name AS configurationItemName FROM tbServiceCallItem i"
                         + " LEFT JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = i.tbConfigurationItem_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", _topNumber), filter.Values);
        }

        public void Save(ServiceCallItem _callItem)
        {
            SaveObject(_callItem);
        }

        public void DeleteServiceCallItem(long _id)
        {
            Execute("DELETE FROM tbServiceCallItem WHERE tbServiceCallItem_ID = @p0", _id);
        }

        public void DeleteServiceCallItemsByServiceCall(ServiceCall _call)
        {
            // Removes all items of the call in one statement, unlike DeleteServiceCallItem, which
            // removes a single item by id.
            Execute("DELETE FROM tbServiceCallItem WHERE tbServiceCall_ID = @p0", _call);
        }
    }
}
