using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain class TechnicianAppointment
	/// </summary>
	[Serializable()]
	[PersistentClass("tbTask", "tbTask_ID")]
	public class TechnicianAppointment : Task
	{
		#region constructor

		/// <summary>
		/// Shares the tbTask table with Task; rows are told apart only by the discriminator set
		/// here.
		/// </summary>
		public TechnicianAppointment()
		{
			// Both values must be set together; a row with "t" but another status would still load
			// as an appointment.
			discriminator = "t";
			// 1.18 New status Technician Appointment
			status = 6;
		}

		#endregion constructor
	}
}
