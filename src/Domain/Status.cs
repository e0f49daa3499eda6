/*
 * Defines the integer status codes Active (0), Deleted (1) and Locked (2), and getName maps a code
 * to its label. The private constructor blocks instantiation.
 */
using System.Security.Cryptography;

namespace CalsaVel.Domain
{
    public class Status
    {
        public const int Active = 0;
        public const int Deleted = 1;
        public const int Locked = 2;

        /// <summary>
        /// static class
        /// </summary>
        private Status()
        {
        }

        public static int[] Statuses
        {
            get
            {
                // A fresh array is created on each get, so callers can modify it freely.
                int[] statis = {Active, Deleted, Locked};
                return statis;
            }
        }

        public static string getName(int status)
        {
            switch (status)
            {
                case Active:
                    return "Active";
                case Deleted:
                    return "Deleted";
                case Locked:
                    return "Locked";
                // Unknown codes, such as 3 or -1, return string.Empty instead of throwing.
                default:
                    return string.Empty;
            }
        }
    
    }
}
