using System.Data;
using CalsaVel.Data;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    public class RfCAndChangeDAO : AbstractDAO, IRfCAndChangeDAO
    {
        /// <summary>
        /// Requests for change (type "RFC") and changes (type "Change") in one list (alias x).
        /// </summary>
        private const string BOTH = "SELECT * FROM (SELECT 'RFC' AS type, tbRequestForChange_ID AS id, boRequestForChangeId AS boId, title, description, status,"
                                    + " dateCreated, dateStart, dateEnd, tbRelease_ID, tbMandator_ID FROM tbRequestForChange"
                                    + " UNION ALL SELECT 'Change', tbChange_ID, boChangeId, title, description, status, dateCreated, dateStart, dateEnd, tbRelease_ID, tbMandator_ID"
                                    + " FROM tbChange) x";

        public DataTable SearchRfCAndChange(RfCAndChangeSearchParams _parameters)
        {
            CaseQueryFilter filter = RequestForChangeDAO.RfCAndChangeFilter("x", "boId", _parameters);
            return Query(filter.Sorted(BOTH + filter.Where, _parameters.SortColumn, _parameters.SortDirection, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// The requests for change and changes that belong to a release.
        /// </summary>
        public DataTable GetAllRelateToRelease()
        {
            return Query(BOTH + " WHERE x.tbRelease_ID IS NOT NULL ORDER BY x.tbRelease_ID, x.type, x.id");
        }
    }
}
