namespace CalsaVel.Service
{
    /// <summary>
    /// Result of checking whether a user has other open login sessions.
    /// </summary>
    public enum UserLoginSessionResult
    {
        /// <summary>
        /// Values are fixed integers and may be persisted or compared numerically; do not renumber.
        /// </summary>
        UserHasNoSessions = 0,
        UserHasSessions = 1
    }
}
