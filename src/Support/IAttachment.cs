using System;

namespace CalsaVel.Support
{

    /// <summary>
    /// Interface for all attachment implementations. This interface defines all
    /// methods and properties every attachment object must have.
    /// </summary>
    public interface IAttachment
    {
        #region properties

        /// <summary>
        /// Gets/Sets the date of creation.
        /// </summary>
        DateTime dateCreated { get; set; }

        /// <summary>
        /// Gets/Sets the business object id in database.
        /// </summary>
        string boAttachmentId { get; set; }

        /// <summary>
        /// Gets/Sets the filename.
        /// </summary>
        string filename { get; set; }

        /// <summary>
        /// Gets/Sets the file size.
        /// </summary>
        long size { get; set; }

        /// <summary>
        /// Gets/Sets the file type as string like 'plain/text'.
        /// </summary>
        string contentType { get; set; }

        /// <summary>
        /// Gets/Sets the file content as byte array.
        /// </summary>
        Byte[] content { get; set; }

        #endregion
    }
}
