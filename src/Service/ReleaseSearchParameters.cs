/*
 * Search criteria for releases. Numeric filters start at -1, dates at DateTime.MinValue and
 * strings at empty text rather than null, so every property has a value even when the caller set
 * nothing. BoId, SortColumn and SortDirection are plain strings with no check on their content.
 */
using System;

namespace CalsaVel.Service
{
    public class ReleaseSearchParameters
    {
        /// <summary>
        /// Both constants are -1, the same as the starting values of ReleaseID and
        /// ConfigurationItemID.
        /// </summary>
        public const long noRelease = (-1);
        public const long noConfigurationItem = (-1);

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

        private long configurationItemID = (-1);
        public long ConfigurationItemID
        {
            get { return configurationItemID; }
            set { configurationItemID = value; }
        }

        /// <summary>
        /// Status also starts at -1, but no named constant is declared for it.
        /// </summary>
        private int status = (-1);
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Both dates start at DateTime.MinValue.
        /// </summary>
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
