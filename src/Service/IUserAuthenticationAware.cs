using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// This interface must be implemented by a class that registers itself for authentication awareness.
    /// </summary>
    public interface IUserAuthenticationAware
    {
        #region methods
        /// <summary>
        /// This method gets called whenever a user login event occurs.
        /// </summary>
        void OnLoginUser(User _user);

        /// <summary>
        /// This method gets called whenever a user logout event occurs.
        /// </summary>
        void OnLogoutUser(User _user);

        /// <summary>
        /// This method is to close all other user sessions when there are more than one open user sessions
        /// and user wants to just do with one user session.
        /// </summary>
        void OnCloseAllUserSessions(User _user);
        #endregion
    }
}
