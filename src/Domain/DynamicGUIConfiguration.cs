/*
 * Persisted configuration mapped to tbDynamicGUIConfiguration, holding XML text, a name,
 * description and internal flag, plus foreign-key links to a DynamicGUIType and a Mandator, all as
 * auto-properties.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbDynamicGUIConfiguration", "tbDynamicGUIConfiguration_ID")]
	public class DynamicGUIConfiguration : Persistent
	{
		/// <summary>
		/// Kept as a raw string; nothing here parses or checks the XML.
		/// </summary>
		[PersistentProperty("xmlConfiguration")]
		public string XmlConfiguration { get; set; }
		[PersistentProperty("name")]
		public string Name { get; set; }
		[PersistentProperty("description")]
		public string Description { get; set; }
		[PersistentProperty("internal")]
		public bool Internal { get; set; }
		
		[PersistentProperty("tbDynamicGUIType_ID", Type = PersistentProperty.FK)]
		public virtual DynamicGUIType DynamicGUIType { get; set; }
		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator { get; set; }
	}
}
