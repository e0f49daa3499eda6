using System;
using System.Collections;
using System.Collections.Generic;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
    /// <summary>
    /// Data access for SystemAllocationItem objects, which are tied to configuration items, dates
    /// and tasks.
    /// </summary>
    public interface ISystemAllocationItemDAO
    {
        /// <summary>
        /// Loads an sai based on its ID
        /// </summary>
        SystemAllocationItem LoadById(long _id);

        /// <summary>
        /// Loads the SAI's for the provided CIs by date range
        /// </summary>
        /// <param name="_configurationItems">IList</param>
        /// <param name="_dateStart">start date</param>
        /// <param name="_dateEnd">end date</param>
        /// <returns>IList</returns>
        IList GetSystemAllocationItemsByConfigurationItemsAndDates(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd);

        /// <summary>
        /// Loads an SAI by its parent CI and the date
        /// This function is used to create SAI's quickly without going through the DB twice
        /// </summary>
        /// <param name="_configurationItem">ConfigurationItem</param>
        /// <param name="_date">Date</param>
        SystemAllocationItem LoadByConfigurationItemAndDate(ConfigurationItem _configurationItem, DateTime _date);

        /// <summary>
        /// Loads an SAI by the task id
        /// Returns null if not yet present in the database
        /// </summary>
        SystemAllocationItem LoadByTaskId(long _taskId);

        /// <summary>
        /// Persists the given item, whether it was loaded from storage or built in memory.
        /// </summary>
        void Save(SystemAllocationItem _systemAllocationItem);

        /// <summary>
        /// Removes the given item from storage.
        /// </summary>
        void Delete(SystemAllocationItem _systemAllocationItem);
    }
}
