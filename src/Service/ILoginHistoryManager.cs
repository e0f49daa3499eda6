using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Contract for writing login history entries; callers must commit the transaction themselves.
    /// </summary>
    public interface ILoginHistoryManager
    {
        /// <summary>
        /// Create a login history entry. Does NOT commit to database, thats up to the client.
        /// </summary>
        /// <param name="_user">user</param>
        /// <param name="_action">action</param>
        void CreateLoginHistoryEntry(User _user, string _action);
    }
}
