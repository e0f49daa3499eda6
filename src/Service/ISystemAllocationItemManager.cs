using System;
using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Allocation items tie configuration items to dates.
    /// </summary>
    public interface ISystemAllocationItemManager
    {
        /// <summary>
        /// Create the query to search for the given objects
        /// </summary>
        /// <returns>IList</returns>
        IList GetSystemAllocationItemsByConfigurationItemsAndDates(IList _configurationItems, DateTime _dateStart,
                                                                   DateTime _dateEnd);

        /// <summary>
        /// Create the query to search for the given object
        /// </summary>
        /// <returns>SystemAllocationItem</returns>
        SystemAllocationItem GetSystemAllocationItemByConfigurationItemAndDate(ConfigurationItem _configurationItem,
                                                                               DateTime _date);

        /// <summary>
        /// save the info
        /// </summary>
        void SaveSystemAllocationItem(SystemAllocationItem _systemAllocationItem);

        /// <summary>
        /// Search for a determined system
        /// with the given key
        /// </summary>
        /// <returns>SystemAllocationItem</returns>
        SystemAllocationItem GetSystemAllocationItemById(long _Id);

        /// <summary>
        /// Search for a determined system
        /// by it's task's id
        /// </summary>
        SystemAllocationItem GetSystemAllocationItemByTaskId(long taskId);

        // DELETE GIVEN SYSTEM ALLOCATION ITEM
        void DeleteSystemAllocationItem(SystemAllocationItem _systemAllocationItem);
    }
}
