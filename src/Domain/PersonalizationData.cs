/*
 * Stores one keyed binary blob of personalization data in tbPersonalizationData, linked by foreign
 * key to its owning PersonalizationEntry.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbPersonalizationData", "tbPersonalizationData_ID" )]
	public class PersonalizationData : Persistent
	{
		private string _key = string.Empty;
		/// <summary>
		/// Starts as an empty array rather than null, so a new instance can be asked for its
		/// Length. The setter still accepts null.
		/// </summary>
		private byte[] _data = new byte[0];
		private PersonalizationEntry _personalizationEntry;

		[PersistentProperty("key")]
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		[PersistentProperty("data")]
		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}
		[PersistentProperty("tbPersonalizationEntry_ID", Type=PersistentProperty.FK)]
		public virtual PersonalizationEntry PersonalizationEntry
		{
			get { return _personalizationEntry; }
			set { _personalizationEntry = value; }
		}
	}
}
