using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface for AttachmentHeader manager ("Worker") object.
	/// </summary>
	public interface IAttachmentHeaderManager
	{
		/// <summary>
		/// Loads a header
		/// </summary>
		AttachmentHeader Load(long _attachmentHeaderId);

		/// <summary>
		/// Saves an att header
		/// </summary>
		/// <param name="_attachmentHeader">new len </param>
		void Save(AttachmentHeader _attachmentHeader);
	}
}
