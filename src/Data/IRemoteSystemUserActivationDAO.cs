using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// List of methods for RemoteSystemUserActivations
	/// </summary>
	public interface IRemoteSystemUserActivationDAO
	{
		/// <summary>
		/// Stores whether a user is activated for a remote system connection.
		/// </summary>
		void Save(RemoteSystemUserActivation _remoteSystemUserActivation);

		/// <summary>
		/// Expect at most one activation per user and connection pair.
		/// </summary>
		RemoteSystemUserActivation LoadByUserAndConnection(long _userId, long _connectionId);

		/// <summary>
		/// Find out connections between user and remote system.
		/// </summary>
		/// <param name="_userId">User in which connections to be find for.</param>
		/// <returns>A list of connections between user and remote system.</returns>
		IList LoadAllRemoteSystemUserActivationByUserId(long _userId);
	}
}
