/*
 * Persistent entity for table tbWorkingHour, keyed by tbWorkingHour_ID: one weekday with begin and
 * end times, linked to a WorkingHourGroup through tbWorkingHourGroup_ID.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for WorkingHours.
	/// </summary>
	[Serializable] 
	[PersistentClass("tbWorkingHour", "tbWorkingHour_ID")]
	public class WorkingHour : Persistent
	{
		private string _weekday = string.Empty;
		private DateTime _beginTime = DateTime.MinValue;
		private DateTime _endTime = DateTime.MinValue;
		/// <summary>
		/// Starts as a new WorkingHourGroup rather than null, so until a real group is assigned the
		/// getter returns an object with an empty id and no Mandator.
		/// </summary>
		private WorkingHourGroup _workingHourGroup = new WorkingHourGroup(); 

        [PersistentProperty("weekday")]
		public string weekday
		{
			get { return _weekday; }
			set { _weekday = value; }
		}

		[PersistentProperty("beginTime")]
		public DateTime beginTime
		{
			get { return _beginTime; }
			set { _beginTime = value; }
		}

		[PersistentProperty("endTime")]
		public DateTime endTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}
	
	
		[PersistentProperty("tbWorkingHourGroup_ID", Type=PersistentProperty.FK)]
		public virtual WorkingHourGroup workingHourGroup
		{
			get { return _workingHourGroup; }
			set { _workingHourGroup = value; }
		}
	}
}
