using System;

namespace CalsaVel.Support
{
    /// <summary>
    /// Exception class for the case when unapropriate name is given for getting a specific custom attribute
    /// </summary>
    [Serializable]
    public class UnknownCustomAttributeException : Exception
    {
        /// <summary>
        /// Construktor
        /// </summary>
        /// <param name="message">Detailed pretty formatted message about the excection</param>
        public UnknownCustomAttributeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Construktor
        /// </summary>
        public UnknownCustomAttributeException()
        {
        }
    }
}
