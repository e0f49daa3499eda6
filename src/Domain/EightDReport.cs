using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of EightDReport.
	/// </summary>
	[Serializable]
	[PersistentClass("tb8DReport", "tb8DReport_ID")]
	public class EightDReport : Persistent
	{
		#region Constants

		/// <summary>
		/// The report statuses. 0 is left for a report whose status is not set yet.
		/// </summary>
		public enum Statuses
		{
			Open = 1,
			Done = 2
		}

		/// <summary>
		/// The status of a completed report; a completed report is read-only.
		/// </summary>
		public const int EIGHTDREPORT_STATUS_COMPLETE = (int)Statuses.Done;
		#endregion

		#region Persistent Properties

		/// <summary>
		/// The business id; it falls back to the Id when it is empty.
		/// </summary>
		[PersistentProperty("bo8DReportId")]
		public string BoEightDReportId { get; set; } = string.Empty;

		[PersistentProperty("dateCreated")]
		public DateTime DateCreated { get; set; } = DateTime.MinValue;

		[PersistentProperty("title")]
		public string Title { get; set; } = string.Empty;

		[PersistentProperty("description")]
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// One of the Statuses, as int.
		/// </summary>
		[PersistentProperty("status")]
		public int Status { get; set; }

		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator { get; set; }

		/// <summary>
		/// The case or problem the report was created for.
		/// </summary>
		[PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
		public virtual Case SupportCase { get; set; }

		/// <summary>
		/// The responsible owner of the report.
		/// </summary>
		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User { get; set; }
		#endregion
	}
}
