using System;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Service class to manage the most common functions on an attachment for a <code>Action</code> object
	/// </summary>
	public interface IAttachmentFilterManager
	{
		/// <summary>
		/// Method to load an AttachmentFilter from the database given by his id
		/// </summary>
		/// <returns>AttachmentFilter</returns>
		AttachmentFilter GetAttachmentFilterById(long _itemId);

		/// <summary>
		/// Method to load an AttachmentFilter from the database given by his extension
		/// </summary>
		/// <returns>AttachmentFilter</returns>
		AttachmentFilter GetAttachmentFilterByExtension(string _extension);

		/// <summary>
		/// Saves a given AttachmentFilter in database
		/// </summary>
		void SaveAttachmentFilter(AttachmentFilter _attachmentFilter);

		/// <summary>
		/// Method to load a list of all available AttachmentFilters
		/// </summary>
		/// <returns>List of AttachmentFilter</returns>
		IList GetAttachmentFilters();

        /// <summary>
        /// Checks the given attachment for automatic deletion (see <see cref="AttachmentFilter"/> for further information)
        /// </summary>
        /// <param name="_attachment">Attachment that should be checked</param>
        /// <returns>True if attachment is valid otherwise false.</returns>
        bool ValidateAttachments(AttachmentBase _attachment);
	}
}
