/*
 * Holds one named XML configuration text in tbXmlConfiguration, linked through foreign keys to its
 * XmlConfigurationType and to a Mandator. All members are auto-properties, so every string and
 * both references start as null.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain class XmlConfiguration
	/// </summary>
	[Serializable()]
	[PersistentClass("tbXmlConfiguration", "tbXmlConfiguration_ID")]
	public class XmlConfiguration : Persistent
	{
		#region constructor

		public XmlConfiguration()
		{
		}

		#endregion

		#region properties

		[PersistentProperty("tbXMLConfigurationType_ID", Type = PersistentProperty.FK)]
		public virtual XmlConfigurationType XmlConfigurationType { get; set; }

		/// <summary>
		/// Configuration maps to column xmlConfiguration; the text is kept as a plain string and is
		/// not parsed here.
		/// </summary>
		[PersistentProperty("xmlConfiguration")]
		public string Configuration { get; set; }

		[PersistentProperty("name")]
		public string Name { get; set; }

		[PersistentProperty("description")]
		public string Description { get; set; }

		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator { get; set; }

		#endregion
	}
}
