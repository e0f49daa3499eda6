using System;
using System.Security.Cryptography;
using System.Text;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// The user authentication manager of the library: all logic is in the base class, the stored
    /// form of a password is its one-way hash.
    /// </summary>
    public class UserAuthenticationManager : AbstractUserAuthenticationManager
    {
        /// <summary>
        /// Base64 of the SHA-256 hash of the password's UTF-8 bytes.
        /// </summary>
        public override string EncryptPassword(string _password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(_password)));
            }
        }
    }
}
