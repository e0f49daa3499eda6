/*
 * Declares service call item handling: lookup, saving, deleting by Int64 id or by service call, a
 * DataTable of service report data filtered by an item type string with sorting, and processing an
 * item together with an old item.
 */
using System;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IServiceCallItemManager
    {
        /// <summary>
        /// Get single entity
        /// </summary>
        /// <param name="_id">Primary key</param>
        /// <returns>Single entity or null</returns>
        ServiceCallItem GetServiceCallItemById(long _id);

        DataTable LoadServiceReportData(ServiceCall _call, String _serviceCallItemType, String _sortColumn, String _sortOrder);

        void Save(ServiceCallItem _callItem);

        void DeleteServiceCallItem(Int64 _id);
        
        void DeleteServiceCallItemsByServiceCall(ServiceCall _call);
        
        void ProcessServiceCallItem(ServiceCallItem _callItem, ServiceCallItem _oldItem);
    }
}
