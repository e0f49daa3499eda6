using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of EightDReportMeasure, a measure of one discipline (EightDReportMeasureType)
	/// of an 8D report.
	/// </summary>
	[Serializable]
	[PersistentClass("tb8DReportMeasure", "tb8DReportMeasure_ID")]
	public class EightDReportMeasure : Persistent
	{
		#region Constants

		public const int EIGHTD_REPORT_MEASURE_STATUS_OPEN = 1;
		public const int EIGHTD_REPORT_MEASURE_STATUS_CLOSED = 2;
		public const int EIGHTD_REPORT_MEASURE_STATUS_PENDING = 3;
		public const int EIGHTD_REPORT_MEASURE_STATUS_COMPLETE = 4;
		#endregion

		#region Persistent Properties

		/// <summary>
		/// The business id; it falls back to the Id when it is empty.
		/// </summary>
		[PersistentProperty("bo8DReportMeasureId")]
		public string BoEightDReportMeasureId { get; set; } = string.Empty;

		[PersistentProperty("tb8DReport_ID", Type = PersistentProperty.FK)]
		public virtual EightDReport EightDReport { get; set; }

		[PersistentProperty("title")]
		public string Title { get; set; } = string.Empty;

		[PersistentProperty("description")]
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// One of the EightDReportMeasureType values.
		/// </summary>
		[PersistentProperty("discriminator")]
		public string Discriminator { get; set; } = string.Empty;

		[PersistentProperty("status")]
		public int Status { get; set; }

		[PersistentProperty("escalationLevel")]
		public int EscalationLevel { get; set; }

		[PersistentProperty("dateStart")]
		public DateTime DateStart { get; set; } = DateTime.MinValue;

		[PersistentProperty("dateEnd")]
		public DateTime DateEnd { get; set; } = DateTime.MinValue;

		[PersistentProperty("nextEscalationDate")]
		public DateTime NextEscalationDate { get; set; } = DateTime.MinValue;

		/// <summary>
		/// The linked request for change, or null.
		/// </summary>
		[PersistentProperty("tbRequestForChange_ID", Type = PersistentProperty.FK)]
		public virtual RequestForChange RequestForChange { get; set; }

		/// <summary>
		/// The responsible user of the measure.
		/// </summary>
		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User { get; set; }
		#endregion
	}
}
