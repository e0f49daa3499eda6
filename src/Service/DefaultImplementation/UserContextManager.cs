/*
 * Keeps the logged-in user and an original user per thread: the static fields are [ThreadStatic],
 * so every instance shares them but each thread sees its own values. Setting CurrentUser marks the
 * thread's context as initialized. Until that has happened on the current thread, both getters
 * throw UserNotFoundException.
 */
using System;
using System.Security.Principal;
using CalsaVel.ApplicationLog;
using CalsaVel.Domain;
using CalsaVel.Service.Exceptions;
using log4net;

namespace CalsaVel.Service.DefaultImplementation {
    public class UserContextManager : IUserContextManager {

        private static readonly ILog log = LogManager.GetLogger(typeof(UserContextManager));

        /// <summary>
        /// Only the CurrentUser setter sets this flag, so assigning OriginalUser alone still leaves
        /// both getters throwing "UserContext is not initialized."
        /// </summary>
        [ThreadStatic]
        protected static bool isInitialized = false;

        [ThreadStatic]
        protected static User currentUser = null;

        [ThreadStatic]
        protected static User originalUser = null;

        public virtual User CurrentUser {
            set {
                // A null value is logged as "null" and still marks the context initialized, so a
                // later get fails with "CurrentUser not found." instead.
                string dbgMessage = value != null ? string.Format("{0} - {1}", value.loginName, value.Id) : "null";
                log.Debug("Setting currentUser: " + dbgMessage);
                currentUser = value;
                isInitialized = true;
            }
            get {
                string dbgMessage = currentUser != null ? string.Format("{0} - {1}", currentUser.loginName, currentUser.Id) : "null";
                log.Debug("Getting currentUser: " + dbgMessage);
                // The initialization check runs before the null check, which decides which of the
                // two messages a caller sees.
                ValidateInitialization();
                ValidateCurrentUserState();
                return currentUser;
            }
        }

        public virtual User OriginalUser {
            set { originalUser = value; }
            get {
                ValidateInitialization();
                return originalUser;
            }
        }

        public virtual IPrincipal CurrentPrincipal {
            get {
                return System.Threading.Thread.CurrentPrincipal;
            }
        }

        /// <summary>
        /// Reads the field directly without either check, so callers can test for a missing user
        /// without catching an exception.
        /// </summary>
        public bool IsCurrentUserNull() {
            return currentUser == null;
        }

        private void ValidateInitialization() {
            if (!isInitialized) {
                throw new UserNotFoundException("UserContext is not initialized.");
            }
        }

        private void ValidateCurrentUserState() {
            if (IsCurrentUserNull()) {
                throw new UserNotFoundException("CurrentUser not found.");
            }
        }

    }
}
