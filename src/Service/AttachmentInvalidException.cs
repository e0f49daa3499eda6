using System;

namespace CalsaVel.Service
{
    /// <summary>
    /// This exception identifies when an Attachment has invalid data.
    /// </summary>
    public class AttachmentInvalidException : Exception
    {
        /// <summary>
        /// Carries an empty message when no text is given.
        /// </summary>
        public AttachmentInvalidException() : base(string.Empty)
        {
        }

        public AttachmentInvalidException(string _message)
            : base(_message)
        {
        }

        public AttachmentInvalidException(string _message, Exception _exception)
            : base(_message, _exception)
        {
        }
    }
}
