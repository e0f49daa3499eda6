/*
 * Declares change access: load by id or by task id, save, a search DataTable, a date-range report
 * DataTable, and the changes of one release.
 */
using System;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for Change.
    /// </summary>
    public interface IChangeDAO
    {
        Domain.Change LoadById(long _id);

        Domain.Change LoadByTaskId(long _taskId);

        void Save(Domain.Change _change);

        /// <summary>
        /// Search criteria arrive in one Service.ChangeSearchParams object, with the private flag,
        /// user id and mandator id passed separately.
        /// </summary>
        DataTable LoadChanges(Service.ChangeSearchParams _params, Boolean _showPrivateChanges, Int64 _tbUserId, long _tbMandatorId);

        DataTable LoadChangesData(DateTime _startDate, DateTime _endDate,
            String _sortColumn, String _sortOrder, Boolean _prepareForDisplay, Int64 _tbMandatorID);


        System.Collections.IList GetChangesByRelease(long _releaseID);
    }
}
