/*
 * Mutable holder for license statistic search criteria. Until they are set, both dates are
 * DateTime.MinValue, Server is null and IsSummary is false.
 */
using System;

namespace CalsaVel.Service
{
	public class LicenseStatisticSearchParams
	{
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

		private string server;
		public string Server
		{
			get { return server; }
			set { server = value; }
		}

		private bool isSummary;
		public bool IsSummary
		{
			get { return isSummary; }
			set { isSummary = value; }
		}
	}
}
