using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of RemoteIncidentRelation; it links a case to a case on a remote system.
	/// </summary>
	[Serializable]
	[PersistentClass("tbRemoteIncidentRelation", "tbRemoteIncidentRelation_ID")]
	public class RemoteIncidentRelation : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("remoteCaseBoId")]
		public string RemoteCaseBoId { get; set; } = string.Empty;

		[PersistentProperty("remoteCaseSecretKey")]
		public string RemoteCaseSecretKey { get; set; } = string.Empty;

		[PersistentProperty("remoteCaseStatus")]
		public int RemoteCaseStatus { get; set; }

		[PersistentProperty("remoteCaseTitle")]
		public string RemoteCaseTitle { get; set; } = string.Empty;

		/// <summary>
		/// True when the local case is the one the relation was started from.
		/// </summary>
		[PersistentProperty("isSourceOfRelation")]
		public bool IsSourceOfRelation { get; set; }

		[PersistentProperty("tbRemoteSystemConnection_ID", Type = PersistentProperty.FK)]
		public virtual RemoteSystemConnection RemoteSystemConnection { get; set; }

		[PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
		public virtual Case SupportCase { get; set; }

		/// <summary>
		/// The user who created the relation.
		/// </summary>
		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User { get; set; }
		#endregion
	}
}
