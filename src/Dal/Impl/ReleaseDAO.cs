/*
 * Loads, saves and lists releases. Entity reads go through LoadById and LoadCollection. The status
 * list and the search return a DataTable from LIST, whose three left joins add the login names of
 * creator, supervisor and processor; a name is null when that user is not set. Search builds its
 * conditions with a CaseQueryFilter.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    public class ReleaseDAO : AbstractDAO, IReleaseDAO
    {
        private const string LIST = "SELECT r.*, cu.loginName AS createdByLoginName, su.loginName AS supervisorLoginName, pu.loginName AS processorLoginName"
                                    + " FROM tbRelease r LEFT JOIN tbUser cu ON cu.tbUser_ID = r.tbCreatedByUser_ID LEFT JOIN tbUser su ON su.tbUser_ID = r.tbSupervisorUser_ID"
                                    + " LEFT JOIN tbUser pu ON pu.tbUser_ID = r.tbProcessorUser_ID";

        public Release LoadById(long _id)
        {
            return LoadById<Release>(_id);
        }

        public void Save(Release _release)
        {
            SaveObject(_release);
        }

        /// <summary>
        /// Deleted releases (status ChangeStatus.DELETED) only when asked for.
        /// </summary>
        public IList GetAllReleases(bool _includeDeleted)
        {
            // @p0 is the flag. When it is true the OR holds for every row; when false, only rows
            // whose status differs from ChangeStatus.DELETED remain. Releases with the same
            // planned begin are ordered by key.
            return LoadCollection<Release>("SELECT * FROM tbRelease WHERE (@p0 OR status <> @p1) ORDER BY datePlannedBegin, tbRelease_ID", _includeDeleted, ChangeStatus.DELETED);
        }

        public DataTable GetReleasesByStatus(int _status)
        {
            // This uses the same ordering as GetAllReleases, so both list releases in one order.
            return Query(LIST + " WHERE r.status = @p0 ORDER BY r.datePlannedBegin, r.tbRelease_ID", _status);
        }

        /// <summary>
        /// The releases that match the parameters: release id, title part, configuration item (one
        /// of the release's changes has a task on it), status, business id and a period that the
        /// planned dates lie in; the "no ..." values, -1, empty and DateTime.MinValue do not limit.
        /// </summary>
        public DataTable Search(ReleaseSearchParameters _searchParameters)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            if (_searchParameters.ReleaseID != ReleaseSearchParameters.noRelease) filter.Add("r.tbRelease_ID = " + filter.P(_searchParameters.ReleaseID));
            if (!string.IsNullOrEmpty(_searchParameters.Title)) filter.Add("r.title ILIKE " + filter.P("%" + _searchParameters.Title.Trim() + "%"));
            if (_searchParameters.ConfigurationItemID != ReleaseSearchParameters.noConfigurationItem)
            {
                // A release matches when any of its changes is related to a task on the
                // configuration item. Several such tasks still give one row, because EXISTS does
                // not multiply rows.
                filter.Add("EXISTS (SELECT 1 FROM tbChange ch JOIN tbChangeAndTaskRelation ct ON ct.tbChange_ID = ch.tbChange_ID JOIN tbTask t ON t.tbTask_ID = ct.tbTask_ID"
                           + " WHERE ch.tbRelease_ID = r.tbRelease_ID AND t.tbConfigurationItem_ID = " + filter.P(_searchParameters.ConfigurationItemID) + ")");
            }
            if (_searchParameters.Status != -1) filter.Add("r.status = " + filter.P(_searchParameters.Status));
            if (!string.IsNullOrEmpty(_searchParameters.BoId)) filter.Add("r.boReleaseId = " + filter.P(_searchParameters.BoId.Trim()));
            // The start bounds the planned begin and the end bounds the planned end, so a release
            // must lie wholly inside the period. Either bound may be left out on its own.
            if (_searchParameters.StartDate != DateTime.MinValue) filter.Add("r.datePlannedBegin >= " + filter.P(_searchParameters.StartDate));
            if (_searchParameters.EndDate != DateTime.MinValue) filter.Add("r.datePlannedEnd <= " + filter.P(_searchParameters.EndDate));
            return Query(filter.Sorted(LIST + filter.Where, _searchParameters.SortColumn, _searchParameters.SortDirection, "datePlannedBegin", 0), filter.Values);
        }
    }
}
