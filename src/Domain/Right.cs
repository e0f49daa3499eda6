/*
 * Persistent entity for table tbRight, keyed by tbRight_ID, with two string columns mapped by
 * PersistentProperty attributes.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for Right.
	/// </summary>
	[Serializable] 
	[PersistentClass("tbRight", "tbRight_ID")]
	public class Right : Persistent
	{
		/// <summary>
		/// Both fields start as empty strings, so the getters return non-null text until null is
		/// assigned.
		/// </summary>
		private string _boRightId = string.Empty;
		private string _specificValue = string.Empty;

		[PersistentProperty("boRightId")]
		public string boRightId
		{
			get { return _boRightId; }
			set { _boRightId = value; }
		}

		[PersistentProperty("specificValue")]
		public string specificValue
		{
			get { return _specificValue; }
			set { _specificValue = value; }
		}
	}
}
