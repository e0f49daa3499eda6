/*
 * Persistent entity for table tbWorkingHourGroup, keyed by tbWorkingHourGroup_ID, with a string id
 * and a Mandator foreign key; WorkingHour and SupportCategory both reference it.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for WorkingHourGroup.
	/// </summary>
	[Serializable] 
	[PersistentClass("tbWorkingHourGroup", "tbWorkingHourGroup_ID")]
	public class WorkingHourGroup : Persistent
	{
		/// <summary>
		/// A new group starts with an empty id and a null Mandator.
		/// </summary>
		private string _boWorkingHourGroupId = string.Empty;
		private Mandator _mandator = null;

		[PersistentProperty("boWorkingHourGroupId")]
		public string boWorkingHourGroupId
		{
			get { return _boWorkingHourGroupId; }
			set { _boWorkingHourGroupId = value; }
		}

		[PersistentProperty("tbMandator_ID", Type=PersistentProperty.FK)]
		public virtual Mandator mandator
		{
			get { return _mandator; }
			set { _mandator = value; }
		}
	}
}
