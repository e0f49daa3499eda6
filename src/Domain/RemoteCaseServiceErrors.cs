/*
 * Holds string error codes for web service replies, with RemoteCaseServiceErrors adding its own
 * codes to the two it inherits and turning any code into a resource key. Two small holders sit
 * beside them: integer remote connection types with their names, and string assignment filter
 * values.
 */
using System;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Summary description for WebServiceErrors.
    /// </summary>
    public class WebServiceErrors
    {
        public const string INVALID_PARAMETERS = "InvalidParameters";
        public const string INVALID_ACCESS_KEY = "InvalidAccessKey";
    }

    /// <summary>
    /// Inheriting WebServiceErrors lets both sets of codes be reached through this class name.
    /// </summary>
    public class RemoteCaseServiceErrors : WebServiceErrors
    {
        public const string INVALID_RESULT = "InvalidResult";
        public const string INVALID_VERSION = "InvalidVersion";
        public const string INVALID_SUPPORTCASE = "InvalidSupportCase";
        public const string CONNECTION_NOT_FOUND = "ConnectionNotFound";
        public const string USER_NOT_FOUND = "UserNotFound";
        public const string PREPARE_LOGIN_FAILED = "PrepareLoginFailed";
        
        /// <summary>
        /// Prefixes a known code with "RemoteCaseServiceErrors.", so "UserNotFound" becomes
        /// "RemoteCaseServiceErrors.UserNotFound".
        /// </summary>
        public static string GetResourceString(string _constantString)
        {
            // web services ConstantString => errors
            String s = "RemoteCaseServiceErrors.";
            // The switch compares exact, case-sensitive strings, so "userNotFound" falls through
            // to the default.
            switch (_constantString)
            {
                case WebServiceErrors.INVALID_PARAMETERS:
                    s += WebServiceErrors.INVALID_PARAMETERS;
                    break;

                case RemoteCaseServiceErrors.INVALID_VERSION:
                    s += RemoteCaseServiceErrors.INVALID_VERSION;
                    break;

                case RemoteCaseServiceErrors.INVALID_SUPPORTCASE:
                    s += RemoteCaseServiceErrors.INVALID_SUPPORTCASE;
                    break;

                case WebServiceErrors.INVALID_ACCESS_KEY:
                    s += WebServiceErrors.INVALID_ACCESS_KEY;
                    break;

                case RemoteCaseServiceErrors.CONNECTION_NOT_FOUND:
                    s += RemoteCaseServiceErrors.CONNECTION_NOT_FOUND;
                    break;

                case RemoteCaseServiceErrors.USER_NOT_FOUND:
                    s += RemoteCaseServiceErrors.USER_NOT_FOUND;
                    break;

                case RemoteCaseServiceErrors.PREPARE_LOGIN_FAILED:
                    s += RemoteCaseServiceErrors.PREPARE_LOGIN_FAILED;
                    break;

                // Any other input, including null, an unknown string such as "Foo", and
                // InvalidResult itself, ends as "RemoteCaseServiceErrors.InvalidResult".
                default:
                    s += RemoteCaseServiceErrors.INVALID_RESULT;
                    break;
            }
            return s;
        }
    }

    public class RemoteSystemConnectionType
    {
        public const int Target = 1;
        public const int Source = 2;
        public const int Both = 3;

        /// <summary>
        /// This is an instance method, so a caller needs an object of this class; values outside 1
        /// to 3 give an empty string.
        /// </summary>
        public string GetName(int _type)
        {
            switch (_type)
            {
                case RemoteSystemConnectionType.Target:
                    return "Target";

                case RemoteSystemConnectionType.Source:
                    return "Source";

                case RemoteSystemConnectionType.Both:
                    return "Both";

                default:
                    return String.Empty;
            }
        }
    }

    /// <summary>
    /// Only string constants; nothing here checks a value against them.
    /// </summary>
    public class AssignmentFilterType
    {
        public const string ALL = "ALL";
        public const string ASSIGNED = "ASSIGNED";
        public const string UNASSIGNED = "UNASSIGNED";
    }
}
