/*
 * Keeps the link records between a service call and a configuration item, with storage delegated
 * to the injected DAO and each add or remove logged in the service call's history. Creating a link
 * writes the "added" history entry before the link is saved. Deleting loads the link first, so the
 * "removed" entry can name its service call and configuration item. Update uses the pair lookup to
 * choose between creating a new link and saving the existing one again, inside a Spring
 * transaction.
 */
using CalsaVel;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Support.Collection;
using CalsaVel.Service;
using CalsaVel.Data;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceCallConfigurationItemManager : IServiceCallConfigurationItemManager
    {
        public IServiceCallConfigurationItemDAO ServiceCallConfigurationItemDAO { get; set; }

        public IConfigurationItemManager ConfigurationItemManager { get; set; }

        public IServiceCallHistoryManager ServiceCallHistoryManager { get; set; }


        public void Save(ServiceCallConfigurationItem _serviceCallConfigurationItem)
        {
            ServiceCallConfigurationItemDAO.Save(_serviceCallConfigurationItem);
        }


        /// <summary>
        /// Builds the link from the two given objects; the history entry is written before the link
        /// itself is saved.
        /// </summary>
        public void CreateServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            ServiceCallConfigurationItem callConfigItem = new ServiceCallConfigurationItem();
            callConfigItem.ServiceCall = _serviceCall;
            callConfigItem.ConfigurationItem = _configurationItem;    
            ServiceCallHistoryManager.CreateHistoryEntryOnConfigurationItemAdded(_serviceCall, _configurationItem);
            Save(callConfigItem);
        }


        public ServiceCallConfigurationItem GetServiceCallConfigurationItem(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            return ServiceCallConfigurationItemDAO.LoadServiceCallConfigurationItem(_serviceCall, _configurationItem);
        }

        public ServiceCallConfigurationItem GetServiceCallConfigurationItem(long _serviceCallConfigurationItemId)
        {
            ServiceCallConfigurationItem result = ServiceCallConfigurationItemDAO.LoadServiceCallConfigurationItem(_serviceCallConfigurationItemId);
            return result;
        }

        public int GetServiceCallConfigurationItemCount(long _serviceCallId)
        {
            return ServiceCallConfigurationItemDAO.CountServiceCallConfigurationItems(_serviceCallId);
        }

        
        public void DeleteServiceCallConfigurationItem(long _serviceCallConfigurationItemID)
        {
            // The link is loaded before deletion because the history entry needs its ServiceCall
            // and ConfigurationItem, which can no longer be loaded by id once the row is gone.
            ServiceCallConfigurationItem callConfigItem = GetServiceCallConfigurationItem(_serviceCallConfigurationItemID);
            ServiceCallHistoryManager.CreateHistoryEntryOnConfigurationItemRemoved(callConfigItem.ServiceCall, callConfigItem.ConfigurationItem);
            ServiceCallConfigurationItemDAO.Delete(_serviceCallConfigurationItemID);
        }

        /// <summary>
        /// Runs in a Spring-managed transaction, so the lookup, the optional history entry and the
        /// save form one unit of work.
        /// </summary>
        [Transaction]
        public void Update(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            ServiceCallConfigurationItem callConfigItem;
            try
            {
                callConfigItem = GetServiceCallConfigurationItem(_serviceCall, _configurationItem);
            }
            catch (Spring.Dao.EmptyResultDataAccessException)
            {
                callConfigItem = null;
            }

            if (callConfigItem == null)
            {
                CreateServiceCallConfigurationItem(_serviceCall, _configurationItem);
            }
            else
            {
                // An existing link is saved again unchanged, so a repeated Update for the same
                // pair adds no second link and no new history entry.
                Save(callConfigItem);
            }
        }
    }
}
