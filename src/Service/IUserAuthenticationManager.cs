/*
 * Declares login, logout, role switching and session control for users, with several login
 * overloads that accept credentials, a user object or a role.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface defining methods for the UserAuthenticationManager.
    /// </summary>
    public interface IUserAuthenticationManager
    {
        //****
        // Methods
        User ChangeCurrentUserRole(User _user, long _tbRoleID);


        string EncryptPassword(String _password);

        String[] GetRightNamesByRoleID(Int64 _tbRoleID);

        User LoginAsSubstitute(String _loginName, User _substitute);
        User LoginSecretKeyUser();
        User LoginUserByWsse(WsseAuthenticationParams _wsseAuthenticationParams);
        User LoginSecretKeyUser(User _user);

        User LoginUser(String _loginName, String _password);

        /// <summary>
        /// Same as the two-argument login, plus a _sessionCheck flag.
        /// </summary>
        User LoginUser(String _loginName, String _password, bool _sessionCheck);

        User LoginUser(User _user);

        User LoginUser(User _user, Role _role, String _password);
        User LoginUser(User _user, Role _role);

        /// <summary>
        /// Logout and session closing each take either a user object or a login name.
        /// </summary>
        void LogoutUser(User _user);
        void LogoutUser(String _loginName);

        User RefreshUser(User _currentUser);

        void ResetRightsForRoleID(Int64 _tbRoleID);

        /// <summary>
        /// Returns UserHasNoSessions or UserHasSessions; the CloseAllUserSessions overloads below
        /// end those sessions.
        /// </summary>
        UserLoginSessionResult CheckUserHasOtherSessions(User _user);
        void CloseAllUserSessions(string _loginName);
        void CloseAllUserSessions(User _user);
    }
}
