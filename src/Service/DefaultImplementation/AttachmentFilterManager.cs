using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Summary description for AttachmentFilterManager.
	/// </summary>
	public class AttachmentFilterManager : IAttachmentFilterManager
	{
		private IAttachmentFilterDAO _attachmentFilterDAO;

		public IAttachmentFilterDAO AttachmentFilterDAO
		{
			set { this._attachmentFilterDAO = value; }
		}

		/// <summary cref="Service.IAttachmentFilterManager.GetAttachmentFilterById(long)">
		/// <see cref="Service.IAttachmentFilterManager.GetAttachmentFilterById(long)"/>
		/// </summary>
		/// <param name="itemId">The id.</param>
		/// <returns>An CalsaVel.Domain.AttachmentFilter instance.</returns>
		public AttachmentFilter GetAttachmentFilterById(long itemId)
		{
			return this._attachmentFilterDAO.Load(itemId);
		}

		/// <summary cref="Service.IAttachmentFilterManager.GetAttachmentFilterByExtension(String)">
		/// <see cref="Service.IAttachmentFilterManager.GetAttachmentFilterByExtension(String)"/>
		/// </summary>
		/// <param name="_extension">The extension.</param>
		/// <returns>An CalsaVel.Domain.AttachmentFilter instance.</returns>
		public AttachmentFilter GetAttachmentFilterByExtension(String _extension)
		{
			return this._attachmentFilterDAO.LoadByExtension(_extension);
		}

		/// <summary cref="Service.IAttachmentFilterManager.GetAttachmentFilters()">
		/// <see cref="Service.IAttachmentFilterManager.GetAttachmentFilters()"/>
		/// </summary>
		/// <returns>All filters that the AttachmentFilter table holds</returns>
		public IList GetAttachmentFilters()
		{
			return this._attachmentFilterDAO.loadAttachmentFilters();
		}

		/// <summary cref="Service.IAttachmentFilterManager.SaveAttachmentFilter(AttachmentFilter)">
		/// <see cref="Service.IAttachmentFilterManager.SaveAttachmentFilter(AttachmentFilter)"/>
		/// </summary>
		/// <param name="_attachmentFilter">The CalsaVel.Domain.AttachmentFilter instance.</param>
		public void SaveAttachmentFilter(AttachmentFilter _attachmentFilter)
		{
			// Rejects null or empty extensions. Whitespace-only values are saved as they are.
			if (string.IsNullOrEmpty(_attachmentFilter.extension))
			{ 
				throw new Exception("Invalid extension: '" + _attachmentFilter.extension + "' for AttachmentFilter");
			}

			this._attachmentFilterDAO.Save(_attachmentFilter);
		}

		/// <summary cref="Service.IAttachmentFilterManager.ValidateAttachments(AttachmentBase)">
		/// <see cref="Service.IAttachmentFilterManager.ValidateAttachments(AttachmentBase)"/>
		/// </summary>
		/// <param name="_attachment">Attachment.</param>
		/// <returns>Indicates weather or not the file extension is in the filters.</returns>
		public virtual bool ValidateAttachments(AttachmentBase _attachment)
		{
			IList filters = this.GetAttachmentFilters();
			bool defaultValue = false;
			
			//find the `deny all` or `allow all` pattern and set as default return value
			for (int index = 0; index < filters.Count; index++)
			{
				AttachmentFilter filter = (AttachmentFilter)filters[index];
				// Only the first "*" filter counts. With none, every file that matches no filter
				// is rejected.
				if (filter.extension.Equals("*")) 
				{
					defaultValue = filter.isAllowed;
					break;
				}
			}
			
			//get the first filter that matches the file name
			bool isValid = defaultValue;
			// The first match in list order wins, so the DAO's order decides between overlapping
			// rules such as ".gz" and ".tar.gz". The "*" filter itself only matches file names
			// that end in "*".
			for (int index = 0; index < filters.Count; index++)
			{
				AttachmentFilter filter = (AttachmentFilter)filters[index];

				// The match is a case-insensitive suffix test with no dot required, so the filter
				// "doc" also matches "mydoc".
				if (_attachment.filename.EndsWith(filter.extension, StringComparison.OrdinalIgnoreCase))
				{
					isValid = filter.isAllowed;
					break;
				}
			}

			return isValid;
		}
	}
}
