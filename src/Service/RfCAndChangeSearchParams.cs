/*
 * Search criteria for RfCs and changes, shaped like ReleaseSearchParameters but without the
 * configuration item filter. Release and status start at -1, dates at DateTime.MinValue and
 * strings at empty text, so no property is null by default. noRelease equals the starting
 * ReleaseID.
 */
using System;

namespace CalsaVel.Service
{
    public class RfCAndChangeSearchParams
    {
        public const long noRelease = (-1);

        private long releaseID = (-1);
        public long ReleaseID
        {
            get { return releaseID; }
            set { releaseID = value; }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Status starts at -1, with no named constant for it.
        /// </summary>
        private int status = (-1);
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        private DateTime startDate = DateTime.MinValue;
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        private DateTime endDate = DateTime.MinValue;
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        private string boId = string.Empty;
        public string BoId
        {
            get { return boId; }
            set { boId = value; }
        }

        private string sortColumn = string.Empty;
        public string SortColumn
        {
            get { return sortColumn; }
            set { sortColumn = value; }
        }

        private string sortDirection = string.Empty;
        public string SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; }
        }
    }
}
