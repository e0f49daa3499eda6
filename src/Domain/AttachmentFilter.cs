/*
 * Persists one file-extension rule as a row of tbAttachmentFilter, mapping the extension text and
 * an allowed flag to their columns.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbAttachmentFilter", "tbAttachmentFilter_ID" )]
	public class AttachmentFilter : Persistent
	{
		private string _extension = string.Empty;
		/// <summary>
		/// New rules allow their extension until set otherwise.
		/// </summary>
		private bool _isAllowed = true;

		[PersistentProperty("extension")]
		public string extension
		{
			get {return _extension;}
			set {_extension = value;}
		}
		[PersistentProperty("isAllowed")]
		public bool isAllowed
		{
			get {return _isAllowed;}
			set {_isAllowed = value;}
		}
	}
}
