/*
 * Keeps, in memory, which users are logged in and the set of session identifiers each one holds,
 * keyed by login name. Every public method takes one shared lock, so the two dictionaries change
 * together. A user is listed once it has one session and drops out when its last session is
 * removed or all its sessions are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// The users logged in to this application instance, each with the identifiers of its
    /// sessions, keyed by login name. One instance is shared by all threads.
    /// </summary>
    public class UserLoginList : IUserLoginList
    {
        /// <summary>
        /// The one lock for both dictionaries keeps their keys identical: a login name is in users
        /// exactly when it is in sessions.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Holds the User object last passed for each login name; adding a session for the same
        /// name replaces it.
        /// </summary>
        private readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private readonly Dictionary<string, HashSet<string>> sessions = new Dictionary<string, HashSet<string>>();

        public void AddUserSession(String _loginIdentifier, User _user)
        {
            lock (sync)
            {
                HashSet<string> userSessions;
                if (!sessions.TryGetValue(_user.loginName, out userSessions))
                {
                    userSessions = new HashSet<string>();
                    sessions[_user.loginName] = userSessions;
                }
                // HashSet keeps a repeated identifier once, so adding the same session twice still
                // counts as one.
                userSessions.Add(_loginIdentifier);
                users[_user.loginName] = _user;
            }
        }

        public bool ContainsUser(String _loginName)
        {
            lock (sync)
            {
                return users.ContainsKey(_loginName);
            }
        }

        public bool ContainsUser(User _user)
        {
            return ContainsUser(_user.loginName);
        }

        public IList GetAllUsers()
        {
            lock (sync)
            {
                // Returns a copy, so callers can walk it after the lock is released.
                return new ArrayList(users.Values);
            }
        }

        public void RemoveUserSession(String _sessionID, User _user)
        {
            lock (sync)
            {
                HashSet<string> userSessions;
                if (sessions.TryGetValue(_user.loginName, out userSessions))
                {
                    // Removing an unknown identifier changes nothing; a login name without
                    // sessions is skipped entirely.
                    userSessions.Remove(_sessionID);
                    if (userSessions.Count == 0)
                    {
                        // Re-enters the lock already held; Monitor locks are reentrant on the same
                        // thread, so this does not block.
                        RemoveAllSessionsForUser(_user.loginName);
                    }
                }
            }
        }

        public void RemoveAllSessionsForUser(User _user)
        {
            RemoveAllSessionsForUser(_user.loginName);
        }

        public void RemoveAllSessionsForUser(string _loginName)
        {
            lock (sync)
            {
                sessions.Remove(_loginName);
                users.Remove(_loginName);
            }
        }

        public Hashtable GetAllUserAndSessionCount()
        {
            lock (sync)
            {
                // Keyed by User object: a user with sessions "a" and "b" maps to 2.
                Hashtable counts = new Hashtable();
                foreach (KeyValuePair<string, User> entry in users)
                {
                    // The sessions lookup always finds the key, because of the invariant kept
                    // under the lock.
                    counts[entry.Value] = sessions[entry.Key].Count;
                }
                return counts;
            }
        }
    }
}
