/*
 * Maps one line of a service call in tbServiceCallItem: a material or service entry with dates,
 * quantity and price. It links to its ServiceCall, a ConfigurationItem and a storage location
 * classification item.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbServiceCallItem", "tbServiceCallItem_ID" )]
	public class ServiceCallItem : Persistent
	{
		/// <summary>
		/// Defaults to ServiceCallItemType.Material, so an item counts as material until set. The
		/// setter accepts any string, and ServiceCallItemType.IsValid is not called here.
		/// </summary>
		private string discriminator = ServiceCallItemType.Material;

		[PersistentProperty("boServiceCallItemId")]
		public string BoServiceCallItemId { set; get; }
		
		[PersistentProperty("description")]
		public string Description { set; get; }
		
		[PersistentProperty("discriminator")]
		public string Discriminator
		{
			set { this.discriminator = value; }
			get { return this.discriminator; }
		}

		[PersistentProperty("dateCreated")]
		public DateTime DateCreated { set; get; }
		
		[PersistentProperty("dateFrom")]
		public DateTime DateFrom { set; get; }
		
		[PersistentProperty("dateTo")]
		public DateTime DateTo { set; get; }
		
		/// <summary>
		/// Quantity and Price are decimals stored separately; no total is computed here.
		/// </summary>
		[PersistentProperty("quantity")]
		public Decimal Quantity { set; get; }

		[PersistentProperty("price")]
		public Decimal Price { set; get; }
		
		[PersistentProperty("tbServiceCall_ID", Type=PersistentProperty.FK)]
		public virtual ServiceCall ServiceCall { set; get; }
		
		[PersistentProperty("tbConfigurationItem_ID", Type=PersistentProperty.FK)]
		public virtual ConfigurationItem ConfigurationItem { set; get; }

		[PersistentProperty("tbMaterialStorageLocationItem_ID", Type = PersistentProperty.FK)]
		public virtual ClassificationItem MaterialStorageLocationItem { set; get; }
	}
}
