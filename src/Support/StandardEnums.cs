using System;

using CalsaVel.Configuration;

using CalsaVel.Domain;

namespace CalsaVel.Support
{
    /// <summary>
    /// Enumeration for the communication channels.
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// Channels used for sending notifications.
        /// </summary>
        Email,
        Sms,
        WebService
    }

    /// <summary>
    /// Relative date span
    /// </summary>
    public enum DateSpanSearchType
    {
        /// <summary>
        /// Within requires the whole span inside the range; Overlapping requires only some shared
        /// time.
        /// </summary>
        Within,
        Overlapping
    }

    /// <summary>
    /// Enumeration for course of solution options
    /// </summary>
    [Flags]
    [Serializable]
    public enum CourseOfSolutionIncludePrivate : short
    {
        /// <summary>
        /// Flags can be combined, for example Attachment | Comment = 0x5 includes private
        /// attachments and comments; keep each value a distinct bit.
        /// </summary>
        None = 0x0,
        Attachment = 0x1,
        Message  = 0x2,
        Comment  = 0x4,
        Task  = 0x8,
    }
}
