using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of RemoteSystemConnection, the access to a remote case web service.
	/// </summary>
	[Serializable]
	[PersistentClass("tbRemoteSystemConnection", "tbRemoteSystemConnection_ID")]
	public class RemoteSystemConnection : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// The base URL of the remote system.
		/// </summary>
		[PersistentProperty("remoteSystemAddress")]
		public string RemoteSystemAddress { get; set; } = string.Empty;

		[PersistentProperty("remoteSystemConnectionName")]
		public string RemoteSystemConnectionName { get; set; } = string.Empty;

		[PersistentProperty("connectionAccessKey")]
		public string ConnectionAccessKey { get; set; } = string.Empty;

		[PersistentProperty("remoteSystemDisplayName")]
		public string RemoteSystemDisplayName { get; set; } = string.Empty;

		[PersistentProperty("enabled")]
		public bool Enabled { get; set; }

		/// <summary>
		/// One of the RemoteSystemConnectionType values.
		/// </summary>
		[PersistentProperty("connectionType")]
		public int ConnectionType { get; set; }

		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator { get; set; }
		#endregion
	}
}
