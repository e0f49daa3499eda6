namespace CalsaVel.Domain
{
	/// <summary>
	/// Message type used to distinct sms from email notifications
	/// </summary>
	public enum MessageType : byte
	{
		/// <summary>
		/// Empty message
		/// </summary>
		None = 0,

		/// <summary>
		/// Display name in grid for type of message
		/// </summary>
		Email = 1,

		/// <summary>
		/// Display name in grid for type of message
		/// </summary>
		SMS = 2,

		/// <summary>
		/// Default user record was created
		/// </summary>
		CreationEmail = 3
	}
}
