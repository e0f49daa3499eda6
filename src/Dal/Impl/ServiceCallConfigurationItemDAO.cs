/*
 * Keeps the link rows between service calls and configuration items in
 * tbServiceCallConfigurationItem: saving a link, loading it by its own id or by its call and item
 * pair, counting a call's links and deleting one link by id.
 */
using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ServiceCallConfigurationItemDAO : AbstractDAO, IServiceCallConfigurationItemDAO
    {
        public void Save(ServiceCallConfigurationItem _serviceCallConfigurationItem)
        {
            SaveObject(_serviceCallConfigurationItem);
        }

        public int CountServiceCallConfigurationItems(long _serviceCallId)
        {
            // COUNT(*) always yields one row, so a call with no links gives 0 rather than null;
            // Convert.ToInt32 narrows the database count to int.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbServiceCallConfigurationItem WHERE tbServiceCall_ID = @p0", _serviceCallId));
        }

        public void Delete(long _serviceCallConfigurationItemID)
        {
            Execute("DELETE FROM tbServiceCallConfigurationItem WHERE tbServiceCallConfigurationItem_ID = @p0", _serviceCallConfigurationItemID);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the item is not linked to the service call.
        /// </summary>
        public ServiceCallConfigurationItem LoadServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            // Looks the link up by the pair of call and item rather than by its own id; both
            // objects are passed as the query's two parameters.
            return LoadSingle<ServiceCallConfigurationItem>("SELECT * FROM tbServiceCallConfigurationItem WHERE tbServiceCall_ID = @p0 AND tbConfigurationItem_ID = @p1", _serviceCall, _configurationItem);
        }

        public ServiceCallConfigurationItem LoadServiceCallConfigurationItem(long _serviceCallConfigurationItemId)
        {
            return LoadById<ServiceCallConfigurationItem>(_serviceCallConfigurationItemId);
        }
    }
}
