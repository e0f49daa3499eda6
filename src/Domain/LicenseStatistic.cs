/*
 * Holds one persisted license usage snapshot as a row of tbLicenseStatistic: when it was checked,
 * for which server, how many sessions were counted for each kind of login, and the matching login
 * name lists. Every field is a plain value read and written through its property, with the column
 * named in each PersistentProperty attribute. No member computes or checks anything.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbLicenseStatistic", "tbLicenseStatistic_ID" )]
	public class LicenseStatistic : Persistent
	{
		string boLicenseStatisticId=string.Empty; 
		/// <summary>
		/// Stays DateTime.MinValue until a caller assigns a check time.
		/// </summary>
		DateTime dateChecked=DateTime.MinValue;
		string server=string.Empty;
		/// <summary>
		/// The three session counts are long and start at zero. The class does not relate them to
		/// the login name strings below, so a count and its list can disagree.
		/// </summary>
		long userSessions=0;
		long customerSessions=0;
		long technicianSessions=0;
		string userLoginNames=string.Empty;
		string customerLoginNames=string.Empty;
		string technicianLoginNames=string.Empty;
		/// <summary>
		/// Starts false, and the class itself never sets it.
		/// </summary>
		bool isSummary=false;

		[PersistentProperty("boLicenseStatisticId")]
		public string BoLicenseStatisticId
		{
			get { return this.boLicenseStatisticId; }
			set { boLicenseStatisticId = value; }
		}
		[PersistentProperty("dateChecked")]
		public DateTime DateChecked
		{
			get { return this.dateChecked; }
			set { dateChecked = value; }
		}
		[PersistentProperty("server")]
		public string Server
		{
			get { return this.server; }
			set { server = value; }
		}
		[PersistentProperty("userSessions")]
		public long UserSessions
		{
			get { return this.userSessions; }
			set { userSessions = value; }
		}
		[PersistentProperty("customerSessions")]
		public long CustomerSessions
		{
			get { return this.customerSessions; }
			set { customerSessions = value; }
		}
		[PersistentProperty("technicianSessions")]
		public long TechnicianSessions
		{
			get { return this.technicianSessions; }
			set { technicianSessions = value; }
		}
		[PersistentProperty("userLoginNames")]
		public string UserLoginNames
		{
			get { return this.userLoginNames; }
			set { userLoginNames = value; }
		}
		[PersistentProperty("customerLoginNames")]
		public string CustomerLoginNames
		{
			get { return this.customerLoginNames; }
			set { customerLoginNames = value; }
		}
		[PersistentProperty("technicianLoginNames")]
		public string TechnicianLoginNames
		{
			get { return this.technicianLoginNames; }
			set { technicianLoginNames = value; }
		}
		[PersistentProperty("isSummary")]
		public bool IsSummary
		{
			get { return this.isSummary; }
			set { isSummary = value; }
		}
	}
}
