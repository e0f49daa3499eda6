/*
 * Maps one priority level row in tbPriority: an identifier, a sort value, escalation and overdue
 * thresholds, a default flag, a weight and the group it belongs to. Case references this type
 * twice, for its priority and for its reaction-time priority. The descriptions list is not a
 * mapped column, and TransientClone gives each clone its own empty list.
 */
using System;
using System.Collections;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable, PersistentClass("tbPriority", "tbPriority_ID")]
	public class CasePriority : Persistent
	{
		private string _boPriorityId = string.Empty;

		[PersistentProperty("boPriorityId")]
		public string boPriorityId
		{
			get	{ return _boPriorityId; }
			set	{ _boPriorityId = value; }
		}

		/// <summary>
		/// New priorities start with sort value 1, while the thresholds and the weight start at 0.
		/// </summary>
		private int _sortValue = 1;

		[PersistentProperty("sortValue")]
		public int sortValue
		{
			get	{ return _sortValue; }
			set	{ _sortValue = value; }
		}

		private int _escalationLevel1Threshold;

		[PersistentProperty("escalationLevel1Threshold")]
		public int escalationLevel1Threshold
		{
			get	{ return _escalationLevel1Threshold; }
			set	{ _escalationLevel1Threshold = value; }
		}

		private int _escalationLevel2Threshold;

		[PersistentProperty("escalationLevel2Threshold")]
		public int escalationLevel2Threshold
		{
			get	{ return _escalationLevel2Threshold; }
			set	{ _escalationLevel2Threshold = value; }
		}

		private int _escalationLevel2ThresholdMail;

		[PersistentProperty("escalationLevel2ThresholdMail")]
		public int escalationLevel2ThresholdMail
		{
			get	{ return _escalationLevel2ThresholdMail; }
			set	{ _escalationLevel2ThresholdMail = value; }
		}

		private int _overdueThreshold;

		[PersistentProperty("overdueThreshold")]
		public int overdueThreshold
		{
			get	{ return _overdueThreshold; }
			set	{ _overdueThreshold = value; }
		}

		private bool _isDefault;

		[PersistentProperty("isDefault")]
		public bool isDefault
		{
			get	{ return _isDefault; }
			set	{ _isDefault = value; }
		}

		private int _escalationWeight;

		[PersistentProperty("escalationWeight")]
		public int escalationWeight
		{
			get	{ return _escalationWeight; }
			set	{ _escalationWeight = value; }
		}

		private CasePriorityGroup _priorityGroup;

		[PersistentProperty("tbPriorityGroup_ID", Type = PersistentProperty.FK)]
		public virtual CasePriorityGroup priorityGroup
		{
			get	{ return _priorityGroup; }
			set	{ _priorityGroup = value; }
		}

		private System.Collections.ArrayList _descriptions;
		public System.Collections.ArrayList descriptions
		{
			get	{ return _descriptions; }
			set	{ _descriptions = value; }
		}

		/// <summary>
		/// Calls the base clone, then replaces descriptions with a new empty list, so the clone
		/// never shares the original's list and adding to one leaves the other untouched. The cast
		/// throws InvalidCastException if the base returns anything other than a CasePriority.
		/// </summary>
		public override Persistent TransientClone()
		{
			CasePriority clone = (CasePriority) base.TransientClone();
			clone.descriptions = new System.Collections.ArrayList();
			return clone;
		}
	}
}
