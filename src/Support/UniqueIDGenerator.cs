using System;
using System.Security.Cryptography;

namespace CalsaVel.Support
{
    public static class UniqueIDGenerator
    {
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
        private static readonly object lockThis = new object();

        /// <summary>
        /// Method Returns unique string which can be used as a session ID
        /// </summary>
        /// <returns></returns>
        public static string GetID()
        {
            // Four cryptographically random bytes are added after the GUID. Masking with
            // int.MaxValue clears the sign bit, so the suffix is never negative. For example
            // 0xFFFFFFFF gives 2147483647.
            int randomNumber;
            byte[] randomBytes = new byte[4];
            // The shared generator is called under a lock so concurrent callers do not use it at
            // the same time.
            lock (lockThis)
            {
                random.GetBytes(randomBytes);
            }
            randomNumber = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
            // The result is 32 hex digits followed by 1 to 10 decimal digits, so its length
            // varies.
            return Guid.NewGuid().ToString("N") + randomNumber;
        }
    }
}
