/*
 * Manages service call items: loading, deleting, building report tables and saving with derived
 * time fields. Save stamps a creation time on new items, then runs ProcessServiceCallItem. That
 * method compares the item with its stored copy and, where the dates or the quantity changed,
 * normalises DateFrom and DateTo and recomputes Quantity from them. The report path adds a 1-based
 * "position" column ranked by creation date. Both setter-only properties must be injected before
 * use.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Service;
using CalsaVel.Data;
using System.Data;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceCallItemManager : IServiceCallItemManager
    {
        private IGlobalSettings globalSettings;
        private IServiceCallItemDAO serviceCallItemDAO;


        public CalsaVel.Support.IGlobalSettings GlobalSettings
        {
            set { this.globalSettings = value; }
        }

        public IServiceCallItemDAO ServiceCallItemDAO
        {
            set { this.serviceCallItemDAO = value; }
        }


        /// <summary>
        /// Returns whatever the DAO yields; a null result is passed through unchanged.
        /// </summary>
        public ServiceCallItem GetServiceCallItemById(long _id)
        {
            ServiceCallItem ret = serviceCallItemDAO.LoadById(_id);
            if (ret != null)
            {
                return ret;
            }
            else
            {
                return null;
            }
        }

        public DataTable LoadServiceReportData(ServiceCall _call, string _serviceCallItemType, string _sortColumn, string _sortOrder)
        {
            // globalSettings.selectTopNumber is passed to the DAO as its last argument, after the
            // sort settings.
            DataTable serviceCallItems = serviceCallItemDAO.LoadServiceReportData(_call, _serviceCallItemType, _sortColumn, _sortOrder, globalSettings.selectTopNumber);
            AddPositionColumn(serviceCallItems);
            return serviceCallItems;
        }

        /// <summary>
        /// Positions follow ascending dateCreated, not the table's row order; for rows created at
        /// 10:00, 09:00 and 11:00 the positions become 2, 1 and 3. The rows keep their place in the
        /// table, and only the new column is filled.
        /// </summary>
        private void AddPositionColumn(DataTable _serviceCallItems)
        {
            DataColumn position = new DataColumn("position", typeof(int));
            _serviceCallItems.Columns.Add(position);

            List<DataRow> allRows = new List<DataRow>(_serviceCallItems.Select());

            Comparison<DataRow> comparison = delegate (DataRow _x, DataRow _y)
            {
                DateTime dateCreatedXRow = (DateTime)_x["dateCreated"];
                DateTime dateCreatedYRow = (DateTime)_y["dateCreated"];

                return dateCreatedXRow.CompareTo(dateCreatedYRow);
            };

            // List.Sort is not stable, so rows with the same dateCreated may receive their
            // positions in either order.
            allRows.Sort(comparison);

            for (int i = 0; i < allRows.Count; i++)
            {
                allRows[i]["position"] = i + 1;
            }
        }

        public void Save(ServiceCallItem _callItem)
        {
            ServiceCallItem storedCallItem = null;

            // Only a persistent item has a stored copy to compare against; for a new one
            // storedCallItem stays null, which ProcessServiceCallItem treats as a new item.
            if (_callItem.isPersistent())
            {
                storedCallItem = GetServiceCallItemById(_callItem.Id);
            }

            if (_callItem.isPersistent() == false)
            {
                // A new item keeps a DateCreated set by the caller; only the default
                // DateTime.MinValue is replaced with the current UTC time.
                if (_callItem.DateCreated.Equals(DateTime.MinValue))
                {
                    _callItem.DateCreated = DateTime.UtcNow;
                }
            }

            // Runs before the DAO save so the stored row holds the normalised dates and the
            // recomputed Quantity.
            ProcessServiceCallItem(_callItem, storedCallItem);
            
            serviceCallItemDAO.Save(_callItem);
        }

        public void DeleteServiceCallItem(long _id)
        {
            serviceCallItemDAO.DeleteServiceCallItem(_id);
        }

        public void DeleteServiceCallItemsByServiceCall(ServiceCall _call)
        {
            serviceCallItemDAO.DeleteServiceCallItemsByServiceCall(_call);
        }

        /// <summary>
        /// Decides which fields win when an item changes. A new item always has its Quantity
        /// derived from its dates. On update, a Quantity change with unchanged dates clears both
        /// dates through Wegsynchron and keeps the entered Quantity. A date change with unchanged
        /// Quantity recomputes Quantity. If both changed, or neither, the item is left as it is.
        /// </summary>
        public void ProcessServiceCallItem(ServiceCallItem _callItem, ServiceCallItem _oldItem)
        {

            if (_oldItem == null) // New Item
            {
                ProcessServiceCallItem(_callItem);
            }
            else // Updated Item
            {
                if (_callItem.DateFrom.Equals(_oldItem.DateFrom) && _callItem.DateTo.Equals(_oldItem.DateTo) && _callItem.Quantity.Equals(_oldItem.Quantity) == false)
                {
                    Wegsynchron(_callItem);
                    return;
                }

                if (_callItem.Quantity.Equals(_oldItem.Quantity))
                {
                    if(_callItem.DateFrom.Equals(_oldItem.DateFrom) == false || _callItem.DateTo.Equals(_oldItem.DateTo) == false)
                    {
                            ProcessServiceCallItem(_callItem);
                    }
                }
            }
        }

        /// <summary>
        /// With both dates cleared, the private overload returns early, so the entered Quantity
        /// stays as it is.
        /// </summary>
        private void Wegsynchron(ServiceCallItem _callItem)
        {
            _callItem.DateFrom = DateTime.MinValue;
            _callItem.DateTo = DateTime.MinValue;
            ProcessServiceCallItem(_callItem);
        }


        private void ProcessServiceCallItem (ServiceCallItem _callItem)
        {
            // If either date is unset, both are cleared and Quantity is left untouched.
            if (_callItem.DateFrom == DateTime.MinValue || _callItem.DateTo == DateTime.MinValue)
            {
                _callItem.DateFrom = DateTime.MinValue;
                _callItem.DateTo = DateTime.MinValue;
                return;
            }

            // DateTo is rebuilt by DateTimeUtils.MergeDateAndTime from DateFrom and DateTo, then
            // whole seconds are removed from both, e.g. 08:15:42 becomes 08:15:00; milliseconds
            // are not touched.
            _callItem.DateTo = DateTimeUtils.MergeDateAndTime(_callItem.DateFrom, _callItem.DateTo);
            _callItem.DateFrom = _callItem.DateFrom.AddSeconds(_callItem.DateFrom.Second * -1);
            _callItem.DateTo = _callItem.DateTo.AddSeconds(_callItem.DateTo.Second * -1);

            // An end before the start gives a Quantity of 0 rather than a negative value.
            if (_callItem.DateTo < _callItem.DateFrom)
            {
			    _callItem.Quantity = 0;
                return;
            }

            _callItem.Quantity = DateTimeUtils.CalculateTimeDifference(_callItem.DateTo, _callItem.DateFrom);            

            // The difference from DateTimeUtils.CalculateTimeDifference is kept to three decimal
            // places.
            _callItem.Quantity = Math.Round(_callItem.Quantity, 3);
        }
    }
}
