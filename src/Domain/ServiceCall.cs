/*
 * Maps a service call in tbServiceCall as a set of foreign keys to its customer and delivery
 * customer, its task, user and custom attributes, and three attachment headers, plus a work report
 * text.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbServiceCall", "tbServiceCall_ID" )]
	public class ServiceCall : Persistent
	{
		private string workReport = string.Empty;
		/// <summary>
		/// A public constant that this class itself never reads.
		/// </summary>
		public const string SignatureAttachment = "signature";

		/// <summary>
		/// Three distinct AttachmentHeader links map to three columns, so each one holds its own
		/// header reference independently of the others.
		/// </summary>
		[PersistentProperty("tbAttachmentHeader_ID", Type=PersistentProperty.FK)]
		public virtual AttachmentHeader AttachmentHeader { set; get; }

		[PersistentProperty("tbServiceCallAttachmentHeader_ID", Type=PersistentProperty.FK)]
		public virtual AttachmentHeader ServiceCallAttachmentHeader { set; get; }

		[PersistentProperty("tbCustomAttributeHeader_ID", Type=PersistentProperty.FK)]
		public virtual CustomAttributeHeader CustomAttributeHeader { set; get; }

		[PersistentProperty("tbCustomer_ID", Type=PersistentProperty.FK)]
		public virtual Customer Customer { set; get; }

		[PersistentProperty("tbCustomerDelivery_ID", Type=PersistentProperty.FK)]
		public virtual Customer CustomerDelivery { set; get; }

		[PersistentProperty("tbTask_ID", Type=PersistentProperty.FK)]
		public virtual Task Task { set; get; }

		[PersistentProperty("tbUser_ID", Type=PersistentProperty.FK)]
		public virtual User User { set; get; }

		[PersistentProperty("tbHiddenAttachmentHeader_ID", Type=PersistentProperty.FK)]
		public virtual AttachmentHeader HiddenAttachmentHeader { set; get; }

		[PersistentProperty("workReport")]
		public string WorkReport
		{
			get { return this.workReport; }
			set { this.workReport = value; }
		}
	}
}
