/*
 * Session records pair a string identifier with a user; lookups and removals work by login name or
 * by user object.
 */
using System;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
    //****
    // User Login List

    /// <summary>
    ///   The UserLoginList manages the currently logged in users.
    /// </summary>
    public interface IUserLoginList
    {
        #region logging of user sessions

        void AddUserSession(String _loginIdentifier, User _user);

        bool ContainsUser(String _loginName);

        bool ContainsUser(User _user);

        IList GetAllUsers();

        /// <summary>
        /// Removes one session by id; the RemoveAllSessionsForUser overloads drop every session of
        /// a user.
        /// </summary>
        void RemoveUserSession(String _sessionID, User _user);

        void RemoveAllSessionsForUser(User _user);

        void RemoveAllSessionsForUser(string _loginName);

        Hashtable GetAllUserAndSessionCount();

        #endregion
    }
}
