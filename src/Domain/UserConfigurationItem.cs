/*
 * Links a ConfigurationItem to a User and a Company in tbUserConfigurationItem. The row carries a
 * relation type string, an external id, and a CustomAttributeHeader that starts null.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbUserConfigurationItem", "tbUserConfigurationItem_ID" )]
	public class UserConfigurationItem : Persistent
	{
        /// <summary>
        /// Starts as an empty string, and no list of allowed relation types is checked here.
        /// </summary>
        private string relationType = "";
        private string userConfigurationItemBoId = string.Empty;
		private User user = null;
		private Company company = null;
		private ConfigurationItem configurationItem = null;
        private CustomAttributeHeader customAttributeHeader = null;

		/// <summary>
		/// The property name differs from its backing field userConfigurationItemBoId, but both
		/// hold the same value, mapped to the column boUserConfigurationItemId.
		/// </summary>
		[PersistentProperty("boUserConfigurationItemId")]
		public string boUserConfigurationItemId
		{
			get { return this.userConfigurationItemBoId; }
			set { this.userConfigurationItemBoId = value; }
		}
		[PersistentProperty("relationType")]
		public string RelationType
		{
			get { return this.relationType; }
			set { this.relationType = value; }
		}
		/// <summary>
		/// User and Company are separate foreign keys, and either may stay null; nothing requires
		/// one to be set.
		/// </summary>
		[PersistentProperty("tbUser_ID", Type=PersistentProperty.FK)]
		public virtual User User 
		{
			get { return this.user; }
			set { this.user = value; }
		}
		[PersistentProperty("tbCompany_ID", Type=PersistentProperty.FK)]
		public virtual Company Company 
		{
			get { return this.company; }
			set { this.company = value; }
		}
		[PersistentProperty("tbConfigurationItem_ID", Type=PersistentProperty.FK)]
		public virtual ConfigurationItem ConfigurationItem 
		{
			get { return this.configurationItem; }
			set { this.configurationItem = value; }
		}
        [PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
        public virtual CustomAttributeHeader CustomAttributeHeader
        {
            get { return this.customAttributeHeader; }
            set { this.customAttributeHeader = value; }
        }
	}
}
