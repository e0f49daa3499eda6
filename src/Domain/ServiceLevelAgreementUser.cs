using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of ServiceLevelAgreementUser, a user responsible for an agreement.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceLevelAgreementUser", "tbServiceLevelAgreementUser_ID")]
	public class ServiceLevelAgreementUser : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("tbServiceLevelAgreement_ID", Type = PersistentProperty.FK)]
		public virtual ServiceLevelAgreement ServiceLevelAgreement { get; set; }

		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User { get; set; }

		/// <summary>
		/// Set once the user has been told that the agreement expires.
		/// </summary>
		[PersistentProperty("expirationMailSent")]
		public bool ExpirationMailSent { get; set; }

		[PersistentProperty("dateLastImported")]
		public DateTime DateLastImported { get; set; } = DateTime.MinValue;
		#endregion
	}
}
