/*
 * Represents one queued entry in tbTransactionQueue: a content type and id, a status and a failure
 * code, creation and last-attempt dates, a try count, and links to a RemoteIncidentRelation and
 * the creating User. No member here changes the status or counts tries; the class only holds these
 * values.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbTransactionQueue", "tbTransactionQueue_ID")]
	public class TransactionQueueElement : Persistent
	{
		private int contentType = 0;
		/// <summary>
		/// The content type and id both start at zero until assigned.
		/// </summary>
		private long contentId = 0;
		private int transactionStatus = CalsaVel.Domain.TransactionStatus.Pending;
		/// <summary>
		/// The failure field is also initialised to TransactionStatus.Pending (1), not 0, so a new
		/// element reports the same code for status and failure.
		/// </summary>
		private int transactionFailure = CalsaVel.Domain.TransactionStatus.Pending;
		/// <summary>
		/// Both dates stay default(DateTime) until assigned.
		/// </summary>
		private DateTime dateLastTransaction;
		private DateTime dateCreated;
		private RemoteIncidentRelation remoteIncidentRelation=null;
		/// <summary>
		/// Declared as short, so it holds at most 32767 tries; the class never increments it
		/// itself.
		/// </summary>
		private short numberOfTries=0;
		private User createdByUser=null;

		[PersistentProperty("contentType")]
		public int ContentType
		{
			get { return contentType; }
			set { contentType = value; }
		}

		[PersistentProperty("contentID")]
		public long ContentId
		{
			get { return contentId; }
			set { contentId = value; }
		}

		[PersistentProperty("transactionStatus")]
		public int TransactionStatus
		{
			get { return transactionStatus; }
			set { transactionStatus = value; }
		}

		[PersistentProperty("transactionFailure")]
		public int TransactionFailure
		{
			get { return transactionFailure; }
			set { transactionFailure = value; }
		}

		[PersistentProperty("dateLastTransaction")]
		public DateTime DateLastTransaction
		{
			get { return dateLastTransaction; }
			set { dateLastTransaction = value; }
		}

		[PersistentProperty("dateCreated")]
		public DateTime DateCreated
		{
			get { return dateCreated; }
			set { dateCreated = value; }
		}
		[PersistentProperty("tbRemoteIncidentRelation_ID", Type=PersistentProperty.FK)]
		public virtual RemoteIncidentRelation RemoteIncidentRelation
		{
			get { return this.remoteIncidentRelation; }
			set { this.remoteIncidentRelation = value; }
		}
		[PersistentProperty("numberOfTries")]
		public short NumberOfTries
		{
			get { return this.numberOfTries; }
			set { this.numberOfTries = value; }
		}
		[PersistentProperty("tbCreatedByUser_ID", Type=PersistentProperty.FK)]
		public virtual User CreatedByUser
		{
			get { return this.createdByUser; }
			set { this.createdByUser = value; }
		}
	}
}
