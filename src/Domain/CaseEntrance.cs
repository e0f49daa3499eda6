using System;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Values are plain ints rather than an enum, so any int can be stored; getName returns an
    /// empty string for values outside this set.
    /// </summary>
    public sealed class CaseEntrance
    {
        /// <summary>
        /// Value indicating the entrance parameter hasn't been set. (prior to version 2.5)
        /// </summary>
        public const int Undefined = -1;

        /// <summary>
        /// Value indicating service was requested by e-mail (case creation and modification)
        /// </summary>
        public const int Email = 0;

        /// <summary>
        /// Value indicating service was requested by phone
        /// </summary>
        public const int Phone = 1;

        /// <summary>
        /// Value indicating service was requested by fax
        /// </summary>
        public const int Fax = 2;

        /// <summary>
        /// Value indicating service was requested by sms
        /// </summary>
        public const int Sms = 3;

        /// <summary>
        /// Value indicating service was requested online (web interface)
        /// </summary>
        public const int Online = 4;

        /// <summary>
        /// Value indicating service was requested remotely via self-service clientcode
        /// </summary>
        public const int Remote = 5;

        // Utility class cannot be instantiated
        private CaseEntrance() { }

        /// <summary>
        /// Returns all the Case Entrances as an array
        /// </summary>
        /// <returns>Array of Case Entrance values in the form int[]</returns>
        public static int[] CaseEntrances
        {
            // Includes Undefined (-1), unlike KnowledgeBaseArticleStatusList, which leaves out its
            // -1; a new array is built on each read.
            get { return new int[] { Undefined, Email, Phone, Fax, Sms, Online, Remote }; }
        }

        /// <summary>
        /// Gets a string representation of a Case Entrance constant
        /// </summary>
        /// <param name="_entrance">constant value</param>
        /// <returns>string representation of a Case Entrance constant</returns>
        public static string getName(int _entrance)
        {
            // The names are fixed literals rather than localized text, so they suit keys or logs
            // rather than display.
            switch (_entrance)
            {
                case Undefined: return "Undefined";
                case Email: return "Email";
                case Phone: return "Phone";
                case Fax: return "Fax";
                case Sms: return "Sms";
                case Online: return "Online";
                case Remote: return "Remote";
            }
            // An unknown code yields an empty string rather than an exception, so callers must
            // treat "" as "not recognized".
            return string.Empty;
        }

    }
}
