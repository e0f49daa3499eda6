/*
 * Maps one row of tbServiceLevelAgreementPositionConfigurationItem. It pairs an agreement position
 * with a configuration item through two foreign keys and keeps a last-import time.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of ServiceLevelAgreementPositionConfigurationItem; each row links one
	/// agreement position to one configuration item.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceLevelAgreementPositionConfigurationItem", "tbServiceLevelAgreementPositionConfigurationItem_ID")]
	public class ServiceLevelAgreementPositionConfigurationItem : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// This stores the position as its tbServiceLevelAgreementPosition_ID foreign key.
		/// </summary>
		[PersistentProperty("tbServiceLevelAgreementPosition_ID", Type = PersistentProperty.FK)]
		public virtual ServiceLevelAgreementPosition ServiceLevelAgreementPosition { get; set; }

		[PersistentProperty("tbConfigurationItem_ID", Type = PersistentProperty.FK)]
		public virtual ConfigurationItem ConfigurationItem { get; set; }

		/// <summary>
		/// It is DateTime.MinValue until a value is set.
		/// </summary>
		[PersistentProperty("dateLastImported")]
		public DateTime DateLastImported { get; set; } = DateTime.MinValue;
		#endregion
	}
}
