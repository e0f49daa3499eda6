using System;

namespace CalsaVel.Service
{
    /// <summary>
    /// Raised when the user context holds no current user.
    /// </summary>
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException(string _message)
            : base(_message)
        {
        }
    }
}
