/*
 * Loads, saves and deletes the allocation items of configuration items, each tied to a dateItem,
 * either by a list of items and a date range, by a single day, or through a task's start day.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class SystemAllocationItemDAO : AbstractDAO, ISystemAllocationItemDAO
    {
        public SystemAllocationItem LoadById(long _id)
        {
            return LoadById<SystemAllocationItem>(_id);
        }

        public IList GetSystemAllocationItemsByConfigurationItemsAndDates(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd)
        {
            // Both bounds are inclusive and compare full timestamps, so an end at midnight leaves
            // out later items of that day.
            return LoadCollection<SystemAllocationItem>("SELECT * FROM tbSystemAllocationItem WHERE tbConfigurationItem_ID = ANY(@p0) AND dateItem >= @p1 AND dateItem <= @p2 ORDER BY dateItem",
                                                        CaseQueryFilter.Ids(_configurationItems), _dateStart, _dateEnd);
        }

        /// <summary>
        /// The item of the configuration item on the day of the date.
        /// </summary>
        public SystemAllocationItem LoadByConfigurationItemAndDate(ConfigurationItem _configurationItem, DateTime _date)
        {
            // The ::date casts compare only the day, so a date at any time of day matches an item
            // of that day.
            return LoadSingle<SystemAllocationItem>("SELECT * FROM tbSystemAllocationItem WHERE tbConfigurationItem_ID = @p0 AND dateItem::date = @p1::date", _configurationItem, _date);
        }

        /// <summary>
        /// The item of the task's configuration item on the day the task starts.
        /// </summary>
        public SystemAllocationItem LoadByTaskId(long _taskId)
        {
            // The join matches the task's configuration item and the day part of its dateStart;
            // @p0 is the task id.
            return LoadSingle<SystemAllocationItem>("SELECT s.* FROM tbSystemAllocationItem s JOIN tbTask t ON t.tbConfigurationItem_ID = s.tbConfigurationItem_ID AND t.dateStart::date = s.dateItem::date"
                                                    + " WHERE t.tbTask_ID = @p0", _taskId);
        }

        public void Save(SystemAllocationItem _systemAllocationItem)
        {
            SaveObject(_systemAllocationItem);
        }

        public void Delete(SystemAllocationItem _systemAllocationItem)
        {
            DeleteObject(_systemAllocationItem);
        }
    }
}
