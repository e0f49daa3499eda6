/*
 * Maps a release record in tbRelease: an external id, title and description, creation and planned
 * begin and end dates, an integer status, and three User links for its creator, supervisor and
 * processor. The properties pass values straight to their fields. None of them checks that the
 * planned end follows the begin, or that the status belongs to any set of codes.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbRelease", "tbRelease_ID" )]
	public class Release : Persistent
	{
		private string _boReleaseId = string.Empty;
		private string _title       = string.Empty;
		private string _description = string.Empty;
		private DateTime _dateCreated = DateTime.MinValue;
		/// <summary>
		/// A raw integer status with no name mapping in this class; it starts at 0.
		/// </summary>
		private int _status = 0;
		/// <summary>
		/// The planned dates stay DateTime.MinValue until assigned.
		/// </summary>
		private DateTime _datePlannedBegin = DateTime.MinValue;
		private DateTime _datePlannedEnd = DateTime.MinValue;
		private User _createdByUser = null;
		private User _supervisorUser = null;
		private User _processorUser = null;

		[PersistentProperty("boReleaseId")]
		public string boReleaseId
		{
			get {return _boReleaseId;}
			set {_boReleaseId = value;}
		}
		[PersistentProperty("title")]
		public string title
		{
			get {return _title;}
			set {_title = value;}
		}
		[PersistentProperty("description")]
		public string description
		{
			get {return _description;}
			set {_description = value;}
		}
		[PersistentProperty("dateCreated")]
		public DateTime dateCreated
		{
			get {return _dateCreated;}
			set {_dateCreated = value;}
		}
		[PersistentProperty("status")]
		public int status
		{
			get {return _status;}
			set {_status = value;}
		}
		[PersistentProperty("datePlannedBegin")]
		public DateTime datePlannedBegin
		{
			get {return _datePlannedBegin;}
			set {_datePlannedBegin = value;}
		}
		[PersistentProperty("datePlannedEnd")]
		public DateTime datePlannedEnd
		{
			get {return _datePlannedEnd;}
			set {_datePlannedEnd = value;}
		}
		/// <summary>
		/// The three user links map to separate foreign key columns, so one User may fill several
		/// roles on the same release.
		/// </summary>
		[PersistentProperty("tbCreatedByUser_ID", Type=PersistentProperty.FK)]
		public virtual User createdByUser
		{
			get { return this._createdByUser;  }
			set { this._createdByUser = value; }
		}
		[PersistentProperty("tbSupervisorUser_ID", Type=PersistentProperty.FK)]
		public virtual User supervisorUser
		{
			get { return this._supervisorUser;  }
			set { this._supervisorUser = value; }
		}
		[PersistentProperty("tbProcessorUser_ID", Type=PersistentProperty.FK)]
		public virtual User processorUser
		{
			get { return this._processorUser;  }
			set { this._processorUser = value; }
		}
	}
}
