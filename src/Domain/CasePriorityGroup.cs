/*
 * Maps one row of tbPriorityGroup, holding an identifier and a foreign-key reference to a
 * Mandator. CasePriority rows point to it through their priorityGroup column.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// This class groups CasePriorities together per Mandator.
	/// </summary>
	[Serializable, PersistentClass("tbPriorityGroup", "tbPriorityGroup_ID")]
	public class CasePriorityGroup : Persistent
	{
		private string _boPriorityGroupId = string.Empty;

		[PersistentProperty("boPriorityGroupId")]
		public string boPriorityGroupId
		{
			get	{ return _boPriorityGroupId; }
			set	{ _boPriorityGroupId = value; }
		}

		/// <summary>
		/// Null until assigned.
		/// </summary>
		private Mandator _mandator;

		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator mandator
		{
			get	{ return _mandator; }
			set	{ _mandator = value; }
		}

	}
}
