/*
 * Links a support Case to a ConfigurationItem in tbSupportCaseConfigurationItem, each row pairing
 * one case with one configuration item. A row can also carry a CustomAttributeHeader of its own.
 * All three references start null.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbSupportCaseConfigurationItem", "tbSupportCaseConfigurationItem_ID" )]
	public class SupportCaseConfigurationItem : Persistent
	{
		Case supportCase = null;
		ConfigurationItem configurationItem = null;
        CustomAttributeHeader customAttributeHeader = null;

		[PersistentProperty("tbSupportCase_ID", Type=PersistentProperty.FK)]
		public virtual Case SupportCase 
		{
			get { return this.supportCase; }
			set { this.supportCase = value; }
		}

		[PersistentProperty("tbConfigurationItem_ID", Type=PersistentProperty.FK)]
		public virtual ConfigurationItem ConfigurationItem 
		{
			get { return this.configurationItem; }
			set { this.configurationItem = value; }
		}
        
		/// <summary>
		/// Because it is stored on the link row, it can differ between rows that share the same
		/// configuration item.
		/// </summary>
		[PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
        public virtual CustomAttributeHeader CustomAttributeHeader
        {
            get { return this.customAttributeHeader; }
            set { this.customAttributeHeader = value; }
        }
	}
}
