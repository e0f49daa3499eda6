using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of TimeTracking, time booked on a case.
	/// </summary>
	[Serializable]
	[PersistentClass("tbTimeTracking", "tbTimeTracking_ID")]
	public class TimeTracking : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
		public virtual Case SupportCase { get; set; }

		[PersistentProperty("dateCreated")]
		public DateTime DateCreated { get; set; } = DateTime.MinValue;

		[PersistentProperty("tbCreatedByUser_ID", Type = PersistentProperty.FK)]
		public virtual User CreatedByUser { get; set; }

		/// <summary>
		/// The time booked, in minutes; the case's timeTrackingTotal is the sum of its entries.
		/// </summary>
		[PersistentProperty("duration")]
		public int Duration { get; set; }
		#endregion
	}
}
