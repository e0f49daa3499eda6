using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of ServiceLevelAgreementPosition.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceLevelAgreementPosition", "tbServiceLevelAgreementPosition_ID")]
	public class ServiceLevelAgreementPosition : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// The external position id, unique within its agreement.
		/// </summary>
		[PersistentProperty("boPositionId")]
		public string BoPositionId { get; set; } = string.Empty;

		[PersistentProperty("positionName")]
		public string PositionName { get; set; } = string.Empty;

		/// <summary>
		/// One of the ServiceLevelAgreementPositionStatus values; deleting only sets DELETED.
		/// </summary>
		[PersistentProperty("status")]
		public int Status { get; set; }

		[PersistentProperty("dateLastImported")]
		public DateTime DateLastImported { get; set; } = DateTime.MinValue;

		[PersistentProperty("tbServiceLevelAgreement_ID", Type = PersistentProperty.FK)]
		public virtual ServiceLevelAgreement ServiceLevelAgreement { get; set; }

		[PersistentProperty("tbPriority_ID", Type = PersistentProperty.FK)]
		public virtual CasePriority Priority { get; set; }

		[PersistentProperty("tbPriorityGroup_ID", Type = PersistentProperty.FK)]
		public virtual CasePriorityGroup PriorityGroup { get; set; }
		#endregion
	}
}
