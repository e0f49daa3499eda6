using System;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
    /// <summary>
    /// Exception thrown by CustomAttributeGroupManager when the thread which monitors (polls) custom attributes of some type
    /// is already running.
    /// </summary>
    public class CustomAttributeGroupThreadAlreadyRunningException: Exception
    {
        /// <summary>
        /// Custom atribute group for which the exception iturned.
        /// </summary>
        public CustomAttributeGroup CustomAttributeGroup { get; set; }

        /// <summary>
        /// Exception constructor which stores the custom attribute group.
        /// </summary>
        /// <param name="_customAttributeGroup">Custom attribute group whose thread is already running.</param>
        public CustomAttributeGroupThreadAlreadyRunningException(CustomAttributeGroup _customAttributeGroup)
        {
            // Holds the group so the caller can tell which group's polling thread was already
            // running. No message is passed to the base Exception.
            CustomAttributeGroup = _customAttributeGroup;
        }

    }
}
