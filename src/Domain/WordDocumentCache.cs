/*
 * Holds a stored file for table tbWordDocumentCache: name, content type, raw bytes, a size and a
 * creation time, each bound to a column through PersistentProperty.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable()]
	[PersistentClass("tbWordDocumentCache", "tbWordDocumentCache_ID")]
	public class WordDocumentCache : Persistent
	{
		#region constructor

		public WordDocumentCache()
		{
		}

		#endregion constructor

		#region attributes

		private string filename = string.Empty;
		private string contentType = string.Empty;
		private byte[] content;
		/// <summary>
		/// Stamped with the UTC time at construction; setting DateCreated replaces that value.
		/// </summary>
		private DateTime dateCreated = DateTime.UtcNow;
		private int size;

		[PersistentProperty("fileName")]
		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		[PersistentProperty("contentType")]
		public string ContentType
		{
			get { return contentType; }
			set { contentType = value; }
		}

		[PersistentProperty("content")]
		public byte[] Content
		{
			get { return content; }
			set { content = value; }
		}

		/// <summary>
		/// Size is stored on its own and is not computed from Content, so setting one does not
		/// update the other.
		/// </summary>
		[PersistentProperty("size")]
		public int Size
		{
			get { return size; }
			set { size = value; }
		}

		[PersistentProperty("dateCreated")]
		public DateTime DateCreated
		{
			get { return dateCreated; }
			set { dateCreated = value; }
		}

		#endregion attributes
	}
}
