using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of CaseITILPriority; each row links one case to one ITIL priority.
	/// </summary>
	[Serializable]
	[PersistentClass("tbCaseITILPriority", "tbCaseITILPriority_ID")]
	public class CaseITILPriority : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
		public virtual Case SupportCase { get; set; }

		[PersistentProperty("tbITILPriority_ID", Type = PersistentProperty.FK)]
		public virtual ITILPriority ITILPriority { get; set; }
		#endregion
	}
}
