namespace CalsaVel.Domain
{
	/// <summary>
	/// Enumerator for show incident mails
	/// 	0 => System Standard which depends on administration settings
	/// 	1 => Show incident mail as complete
	/// 	2 => Show incident mail as compact</summary>
	public enum ShowIncidentMailType
	{
		/// <summary>Item is default</summary>
		SystemStandard = 0,
		/// <summary>Item is complete</summary>
		Complete = 1,
		/// <summary>Item is compact</summary>
		Compact = 2
	}
}
