using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object for RemoteSystemUserActivation.
	/// </summary>
	[Serializable]
	[PersistentClass("tbRemoteSystemUserActivation", "tbRemoteSystemUserActivation_ID")]
	public class RemoteSystemUserActivation : Persistent
    {
		#region Persistent Properties

		/// <summary>
        /// The related remote system connection.
		/// </summary>
        [PersistentProperty("tbRemoteSystemConnection_ID", Type = PersistentProperty.FK)]
        public virtual RemoteSystemConnection RemoteSystemConnection { get; set; }

        /// <summary>
        /// The related user.
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User User { get; set; }

        /// <summary>
        /// Indicates if the user is activated for the remote system connection.
        /// </summary>
        [PersistentProperty("isActivated")]
        public bool IsActivated { get; set; }
		#endregion
	}
}
