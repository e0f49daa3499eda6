using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;
using CalsaVel.Service;
using log4net;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <remarks>
	/// Abstract implementation of the user authentication manager. This class essentially holds all logic for authenticating users
	/// and managing their roles. When doing a subclass, only the method EncryptPassword has to be implemented. Checkstyle: 
	/// ignore LineLength
	/// </remarks>
	public abstract class AbstractUserAuthenticationManager : IUserAuthenticationManager
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (AbstractUserAuthenticationManager));

	    /// <summary>
	    /// LDAP mode is on only when the setting is present and parses as true; a non-boolean value
	    /// throws when the instance is created.
	    /// </summary>
	    private readonly bool ldapIsConfigured = !String.IsNullOrEmpty(ConfigurationManager.AppSettings["enableLDAPAuthentication"])
                            && Convert.ToBoolean(ConfigurationManager.AppSettings["enableLDAPAuthentication"]);
		private IGlobalSettings globalSettings;
		private IRoleDAO roleDAO;
		private IRoleRightDAO roleRightDAO;
		private IUserAuthenticationAware userAuthenticationAware;
		private IUserDAO userDAO;
		private IUserRoleManager userRoleManager;
	    private IUserLoginList userLoginList;

		public abstract string EncryptPassword(string _password);

		public IGlobalSettings GlobalSettings
		{
			set { this.globalSettings = value; }
		}

		public IRoleDAO RoleDAO
		{
			set { this.roleDAO = value; }
		}

		public IRoleRightDAO RoleRightDAO
		{
			set { this.roleRightDAO = value; }
		}

		/// <summary>
		/// An optional manager instance that listens to successful and unsuccessful logins and logouts.
		/// </summary>
		public IUserAuthenticationAware UserAuthenticationAware
		{
			set { this.userAuthenticationAware = value; }
		}

		public IUserDAO UserDAO
		{
			set { this.userDAO = value; }
		}

		public IUserRoleManager UserRoleManager
		{
			set { this.userRoleManager = value; }
		}

	    public IUserLoginList UserLoginList
	    {
	        set { userLoginList = value; }
	    }

		public IRemoteSystemUserActivationManager RemoteSystemUserActivationManager { get; set; }

/*
for SECRET KEY: when the SecretKey is valid, make a special login.
the user must be flagged as logged.
*/
public CalsaVel.Domain.User LoginSecretKeyUser(CalsaVel.Domain.User _user)
{
// A null password makes the overload below treat the user as authenticated without any password
// check, using the role already on the user.
return LoginUser(_user, _user.currentRole, null); // make a normal login
}

/*
for SECRET KEY: when the SecretKey is valid, make a special login.
the user must be flagged as logged.
*/
public CalsaVel.Domain.User LoginSecretKeyUser()
{
// If no login name is configured or the lookup finds nobody, this unsaved user goes on and ends up
// with LoginNameDoesNotExist.
CalsaVel.Domain.User user = new CalsaVel.Domain.User();
try
{
if (ConfigurationManager.AppSettings["LoginNameForSecretKeyLogin"] != null)
{
string loginName = ConfigurationManager.AppSettings["LoginNameForSecretKeyLogin"];
user = GetUserForLogin(loginName);
}
}
catch (EmptyResultDataAccessException)
{
}
user = LoginSecretKeyUser(user); // make a normal login
return user;
}

/*
for WSSE: when the web service is called with a string WS-Securitiy header this is called. 
*/
public CalsaVel.Domain.User LoginUserByWsse(WsseAuthenticationParams _wsseAuthenticationParams)
{
// The timestamp is checked before the user is loaded, so an expired header is rejected without
// touching the database.
bool isIntervalElapsed = GetWsseValidityIntervalElapsed(_wsseAuthenticationParams);

if (!isIntervalElapsed)
{

try
{
CalsaVel.Domain.User user = GetUserForLogin(_wsseAuthenticationParams.UserName);

// The expected digest is Base64(SHA1(UTF-8 of nonce + created + stored password)); the order of
// the three parts must match the client exactly.
StringBuilder combination = new System.Text.StringBuilder();
combination.Append(_wsseAuthenticationParams.Nonce);
combination.Append(_wsseAuthenticationParams.Created);

// The stored value is the already encrypted password, so the client has to build its digest from
// that hash, not from the plain password.
combination.Append(user.password); // needed for client to know the hashed password.

byte[] input = System.Text.Encoding.UTF8.GetBytes(combination.ToString());
SHA1 sha = new SHA1CryptoServiceProvider();
byte[] hash = sha.ComputeHash(input);
string base64SHAHash = Convert.ToBase64String(hash);

// Unlike the password login, a wrong digest here neither counts failed logins nor locks the user;
// it only throws.
if (user.status == Status.Active && base64SHAHash.Equals(_wsseAuthenticationParams.PasswordDigest))
{
// password is correct let's log the user
user = LoginUser(user);
// This state is set after the listener has been notified, so the listener sees the state the user
// had before it.
user.authenticationState = AuthenticationState.SuccessfullyAuthenticated;
log.Info("WSSE-Header Login: User " + _wsseAuthenticationParams.UserName + " successful authenticated.");
}
else // As this is a wsse header with checking login data, we have to throw more specific authentication exceptions.
{
log.Warn("WSSE-Header Login: Incorrect authentication for User " + _wsseAuthenticationParams.UserName);
throw new AuthenticationException("Incorrect authentication for User " + _wsseAuthenticationParams.UserName);
}
return user;
}
catch (IncorrectResultSizeDataAccessException)
{
log.Warn("WSSE-Header Login: The user " + _wsseAuthenticationParams.UserName + " not found!");
throw new AuthenticationException("The user " + _wsseAuthenticationParams.UserName + " not found!");
}
}
else
{
log.Warn("WSSE-Header Login: Authentication header has expired for user login: " + _wsseAuthenticationParams.UserName);
throw new AuthenticationException("WSSE-Header Login: Authentication header has expired for user login: " + _wsseAuthenticationParams.UserName);
}
}

/// <summary>
/// Get the Wsse Validity flag that tells you whether the interval since the 
/// web service has been called has elapsed.
/// 
/// Three cases: 
/// 1) The reentered wsse timestamp is before or after the servers utc now time
/// 2) The last timestamp recieved is equal to the authentication timestamp recieved. Can happen when too many calls Checkstyle: ignore LineLength
/// of the web service are called and  the servers time is faster than the wsse login client 
/// 3) Authentication is valid, but for security reasons on the next call the user must renegotiate the credentials.
/// 
/// </summary>
/// <param name="_wsseAuthenticationParams"></param>
/// <returns>true if the case described above has occured, otherwise false</returns>
private bool GetWsseValidityIntervalElapsed(WsseAuthenticationParams _wsseAuthenticationParams)
{
NameValueCollection authenticationConfiguration
= ConfigurationManager.GetSection("authentication") as NameValueCollection;

// Seconds of allowed clock difference, used in both directions, when the authentication section or
// its key is missing.
int validUntilSeconds = 60; // defined as fall back

if (authenticationConfiguration != null &&
authenticationConfiguration["WsseHeaderAuthenticationValidityInterval"] != null)
{
validUntilSeconds
= Convert.ToInt32(authenticationConfiguration["WsseHeaderAuthenticationValidityInterval"]);
}

DateTime now = DateTime.UtcNow;
DateTime validUntil;

// calculate the difference between the timestamps. default = 60 sec
try
{
// Parsing follows the current culture and yields UTC, as it is compared with UtcNow below.
validUntil = DateTime.Parse(_wsseAuthenticationParams.Created, CultureInfo.CurrentCulture,
DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

}
catch (Exception)
{
log.Error("Error convert timestamp string to date time: " + _wsseAuthenticationParams.Created);
throw new FormatException("Can´t convert timestamp string to date time: " + _wsseAuthenticationParams.Created);
}

//timestamp is elapsed -> possible replay attack !
if (Math.Abs(now.Subtract(validUntil).TotalSeconds) > validUntilSeconds) // if difference > 60 seconds kick client to renegotiate
{ // validity needn´t to be checked, cause it just doesn't match the timestamps. connection times out!
return true;
}
return false;
}

		/// <summary>
		/// Validates the password of the given login name against the given password. Checkstyle: ignore LineLength
		/// If the password matches, the <see cref="CalsaVel.Domain.User"/> is returned with the flag authenticationState set to <see cref="CalsaVel.Domain.AuthenticationState.SuccessfullyAuthenticated"/>. Checkstyle: ignore LineLength
		/// </summary>
		/// <param name="_loginName">the login name of the user, must match the name of an <see cref="CalsaVel.Domain.User"/></param>
		/// <param name="_password">password of the user</param>
		/// <returns>an instance of <see cref="User"/></returns>
		public virtual User LoginUser(string _loginName, string _password)
		{
			return this.LoginUser(_loginName, _password, false);
		}

		/// <summary>
		/// Validates the password of the given login name against the given password
		/// If the password matches, the <see cref="CalsaVel.Domain.User"/> is returned with the flag authenticationState set Checkstyle: ignore LineLength
		/// to <see cref="CalsaVel.Domain.AuthenticationState.SuccessfullyAuthenticated"/>.
		/// </summary>
		/// <param name="_loginName">the login name of the user, must match the name of an <see cref="CalsaVel.Domain.User"/></param>
		/// <param name="_password">password of the user</param>
		/// <param name="_sessionCheck">true if the system should check whether the user is already logged in</param>
		/// <returns>an instance of <see cref="User"/></returns>
		public User LoginUser(string _loginName, string _password, bool _sessionCheck)
		{
			User user;
			try
			{
				// Any lookup failure, not only a missing user, is turned into an unsaved user so
				// the method returns a state instead of throwing.
				user = this.GetUserForLogin(_loginName);
			}
			catch (EmptyResultDataAccessException)
			{
				log.Warn("User with loginName:" + _loginName + " not found");
				user = new User();
			}
			catch (Exception e)
			{
				log.Fatal("GetUserForLogin() failed", e);
				user = new User();
			}

			if (!user.isPersistent())
			{
				//user does not exist
				//convention amongst states. if the username doesn't exist it has the state: LoginNameDoesNotExist
				user.authenticationState = AuthenticationState.LoginNameDoesNotExist;
			}
			else
			{
				if (user.status == Status.Locked)
				{
					user.authenticationState = AuthenticationState.UserIsLocked;
				}
				else if (user.status == Status.Deleted)
				{
					// Disabled users get the same state as unknown names, so callers cannot tell
					// the two apart.
					user.authenticationState = AuthenticationState.LoginNameDoesNotExist;
				} //If user is enabled (not in the else branch) our regular login mechanism applies
				else if (user.status == Status.Active)
				{
					//check password
					//if password didn't match set state PasswordDoesNoMatch.
					user = ApplyValidRoleForUser(user);
					if (user.authenticationState != AuthenticationState.InvalidRole && _password != null)
					{
						user = this.ValidateUserPassword(user, _password);
					}
					else if (user.authenticationState != AuthenticationState.InvalidRole && _password == null && //Checkstyle: ignore LineLength
                             (string.IsNullOrEmpty(user.authenticationState)))
					{ //a login by name needs a password; the secret key login goes through LoginUser(User, Role, String)
						user.authenticationState = AuthenticationState.InvalidPassword;
					}
				}
					//If user is not activated or locked then state = no valid role
				else
				{
					user.authenticationState = AuthenticationState.InvalidRole;
				}
			}

            if (_sessionCheck)
            {
                // Only users who would be logged in are checked for other sessions; every other
                // result reports no sessions.
                if (user.authenticationState.Equals(AuthenticationState.SuccessfullyAuthenticated) ||
                    user.authenticationState.Equals(AuthenticationState.PasswordChangeRequired))
                {
                    user.LoginSessionResult = this.CheckUserHasOtherSessions(user);
                }
                else // user login not successful...!
                {
                    user.LoginSessionResult = UserLoginSessionResult.UserHasNoSessions;
                }
            } else // user was not tested...
            {
                user.LoginSessionResult = UserLoginSessionResult.UserHasNoSessions;
            }

            // if there are already sessions this result may indicate to stop...
            if (!_sessionCheck || user.LoginSessionResult == UserLoginSessionResult.UserHasNoSessions)
            {
                user = ValidateUserAuthenticationStateAndLogin(user);
            }

			return user;
		}

		public virtual User LoginAsSubstitute(string _loginName, User _substitute)
		{
			User user = this.GetUserForLogin(_loginName);
			user = this.ValidateSubstituteForUser(user, _substitute);

			// The substitute may log in as themselves, or as a user from their substitution list.
			if (user.Equals(_substitute) || user.authenticationState != AuthenticationState.InvalidSubstitute)
			{
				user = ApplyValidRoleForUser(user);
				if (user.authenticationState != AuthenticationState.InvalidRole)
				{
					user.authenticationState = AuthenticationState.SuccessfullyAuthenticated;
					// The substitute's own session is ended before the listener hears of the new
					// login.
					LogoutUser(_substitute);
					user = this.LoginUser(user);
				}
			}
			return user;
		}

		/// <summary>
		/// <remarks>
		/// Notifies the user authentication aware object to notify the newly logged in user.
		/// </remarks>
		/// </summary>
		/// <param name="_user">_user with the new role set</param>
		/// <returns><see cref="CalsaVel.Domain.User" /></returns>
		public virtual User LoginUser(User _user)
		{
			if (this.userAuthenticationAware != null)
			{
				this.userAuthenticationAware.OnLoginUser(_user);
			}
			return _user;
		}

		/// <summary>
		/// Do a login of th user with the specified role. Assume that teh role is valid for the specified user.
		/// Also check the password validity.
		/// </summary>
		/// <param name="_user"></param>
		/// <param name="_role"></param>
		/// <param name="_password"></param>
		/// <returns>an instance of <see cref="CalsaVel.Domain.User" /></returns>
		public virtual User LoginUser(User _user, Role _role, String _password)
		{
			User user = _user;

			if (!user.isPersistent())
			{
				//user does not exist
				//convention amongst states. if the username doesn't exist it has the state: LoginNameDoesNotExist
				user.authenticationState = AuthenticationState.LoginNameDoesNotExist;
			}
			else
			{
				if (user.status == Status.Locked)
				{
					user.authenticationState = AuthenticationState.UserIsLocked;
				}
				else if (user.status == Status.Deleted)
				{ 
                    user.authenticationState = AuthenticationState.LoginNameDoesNotExist;
				} //If user is enabled (not in the else branch) our regular login mechanism applies
				else if (user.status == Status.Active)
				{
					//check password
					//if password didn't match set state PasswordDoesNoMatch.
				    if (_password == null)
				    {
				        user.authenticationState = AuthenticationState.SuccessfullyAuthenticated;
				    }
				    else
				    {
                        // Unlike the name-based login, the role is only checked and applied after
                        // the password result is known.
                        user = ValidateUserPassword(_user, _password);
				    }

				    user.currentRole = _role;
				    // With false, a role not assigned to the user is cleared and the state becomes
				    // InvalidRole; no other role is chosen.
				    user = ApplyValidRoleForUser(user, false);
				}
				//If user is not activated or locked then state = no valid role
				else
				{
					user.authenticationState = AuthenticationState.InvalidRole;
				}
			}
			user = ValidateUserAuthenticationStateAndLogin(user);
			return user;
		}

		public virtual User LoginUser(User _user, Role _role)
		{
			return LoginUser(_user, _role, null);
		}

        /// <summary>
        /// Do a logout for a given user. Notifies the underlying <see cref="CalsaVel.Service.IUserAuthenticationAware"/> that a user Checkstyle: ignore LineLength
        /// was logged out. <remarks> The given user has to include his session. </remarks>
        /// </summary>
        /// <param name="_user">to logout</param>
		public virtual void LogoutUser(User _user)
		{
			if (this.userAuthenticationAware != null)
			{
				this.userAuthenticationAware.OnLogoutUser(_user);
			}
			
			_user.authenticationState = AuthenticationState.UserLoggedOut;
            
		}
        /// <summary>
        /// Function that logs out the user by name
        /// </summary>
        /// <param name="_loginName"></param>
        public void LogoutUser(string _loginName)
        {
            
            try
            {
               User user = this.GetUserForLogin(_loginName);
               this.LogoutUser(user);
               // Repeats what LogoutUser already set on the same object; the loaded user is not
               // saved.
               user.authenticationState = AuthenticationState.UserLoggedOut;
            }
            catch (Exception e)
            {
                log.Error("GetUserForLogin() failed",e);
            }
        }

		/// <summary>
		/// Load the user for the login and change his current role to the specified one. Also update it an returns it. Checkstyle: ignore LineLength
		/// </summary>
		/// <param name="_user">the current user</param>
		/// <param name="_tbRoleID">the TbRole.id to set.</param>
		/// <returns></returns>
		public virtual User ChangeCurrentUserRole(User _user, long _tbRoleID)
		{
			User user = GetUserForLogin(_user.loginName);
			Role role = roleDAO.LoadById(_tbRoleID);
			user.currentRole = role;
			// This state is kept only if the role check below passes; otherwise it becomes
			// InvalidRole.
			user.authenticationState = AuthenticationState.RoleSuccessfullyChanged;
			//check if user has the right to use the role
			user = ApplyValidRoleForUser(user);
			userDAO.Save(user);

			return user;
		}

		public virtual string[] GetRightNamesByRoleID(long _tbRoleID)
		{
			// Output keeps the order of the rights from the DAO; an empty list gives an empty
			// array.
			System.Collections.IList rightList = roleRightDAO.LoadRoleRights(_tbRoleID);
			string[] rightNameArray = new string[rightList.Count];
			for (int i = 0; i < rightList.Count; i++)
			{
				Right right = (Right) rightList[i];
				rightNameArray[i] = right.boRightId;
			}
			return rightNameArray;
		}

		public virtual User RefreshUser(User _currentUser)
		{
			_currentUser.usersToSubstitute = userDAO.LoadUsersToSubstitute(_currentUser);
			_currentUser = ApplyValidRoleForUser(_currentUser);
			return _currentUser;
		}

	    public virtual void ResetRightsForRoleID(long _tbRoleID)
	    {
	    }

        /// <summary>
        /// Function that returns whether there are other running session for the user
        /// </summary>
        /// <param name="_user">the date to check</param>
        /// <returns>true if the user has other running sessions</returns>
        public UserLoginSessionResult CheckUserHasOtherSessions(User _user)
        {
            if (userLoginList.ContainsUser(_user))
            {
                return UserLoginSessionResult.UserHasSessions;
            }

            return UserLoginSessionResult.UserHasNoSessions;
        }

        /// <summary>
        /// Function that logs out all active user sessions
        /// </summary>
        /// <param name="_loginName">loginName of the user to close all user sessions for</param>
        public virtual void CloseAllUserSessions(string _loginName)
        {
           User user;

            try
            {
                user = GetUserForLogin(_loginName);
            }
            catch (Exception e)
            {
                log.Error("GetUserForLogin() failed", e);
                user = null;
            }
            if (user != null)
            {
                CloseAllUserSessions(user);
            }
        }

        public void CloseAllUserSessions(User _user)
        {
            userLoginList.RemoveAllSessionsForUser(_user);
            // Unlike LogoutUser, this call does not check for a null listener.
            userAuthenticationAware.OnCloseAllUserSessions(_user);
            _user.authenticationState = AuthenticationState.UserLoggedOut;

        }

        /// <summary>
        /// Loads the user with the given login and makes sure that the user is fully loaded. Checkstyle: ignore LineLength
        /// </summary>
        /// <param name="_loginName">the user's login name</param>
        /// <returns>user, with his substitutes initialized</returns>
        protected User GetUserForLogin(string _loginName)
        {
            // Load by login name and then load the users this one may substitute, so later
            // substitute checks see current data.
            User user = userDAO.LoadByLoginName(_loginName);
            user.usersToSubstitute = userDAO.LoadUsersToSubstitute(user);
            return user;
        }

        private User ValidateUserAuthenticationStateAndLogin(User _user)
        {
            // PasswordChangeRequired still counts as logged in, so the caller can ask for the new
            // password within a session.
            if (_user.authenticationState.Equals(AuthenticationState.SuccessfullyAuthenticated) ||
                _user.authenticationState.Equals(AuthenticationState.PasswordChangeRequired))
            {
                _user = LoginUser(_user);
            }
            return _user;
        }

		private User ValidateUserPassword(User _user, String _password)
		{
			int passwordChangeInterval = this.globalSettings.passwordChangeInterval;
			int logginsToClose = this.globalSettings.failedLoginsToDisableUser;

			string encryptedPassword = this.EncryptPassword(_password);
      
			// The comparison is on encrypted values, so EncryptPassword must give the same output
			// the stored password was created with.
			if (_user.password.Equals(encryptedPassword))
			{ //password is ok
				_user.lastLoginDate = DateTime.UtcNow;
				_user.failedLogins = 0;

			    // A successful login clears the registration identification parameter.
			    _user.registrationIdentificationParameter = string.Empty;

				TimeSpan diffTime = new TimeSpan();
				diffTime = (DateTime.UtcNow).Subtract(_user.lastPasswordChangeDate);

				// Example: with an interval of 90 days and a last change 90 or more days ago, a
				// change is required; 0 turns the age rule off.
				if ((passwordChangeInterval > 0 //setting is other that "never force password change"
                    && diffTime.TotalDays >= passwordChangeInterval) //interval in days is expired and force password change
                    //user is forced to change password after resetting it by admin..
					|| ((_user.lastPasswordChangeDate.Equals(DateTime.MinValue)) && (!ldapIsConfigured))) //Set automaticly after userImport.
				{
					_user.authenticationState = AuthenticationState.PasswordChangeRequired;
				}
				else
				{
					_user.authenticationState = AuthenticationState.SuccessfullyAuthenticated;
				}
			}
			else //password does not match
			{
			    _user.failedLogins = _user.failedLogins + 1;

				// With a limit of 3, the third wrong password in a row locks the user; the counter
				// goes back to 0 when locking.
				if (_user.failedLogins >= logginsToClose) //to many wrong password entries => lock user
				{
					_user.status = Status.Locked; //user is locked
					_user.failedLogins = 0;
					_user.authenticationState = AuthenticationState.UserIsLocked;
                    // A locked user also loses all remote system activations; this property must
                    // be set or locking throws.
                    RemoteSystemUserActivationManager.DeactivateAllRemoteSystemUserActivationsOfUser(_user);
				}
				else //normal wrong password entry
				{
					_user.authenticationState = AuthenticationState.InvalidPassword;
				}
			}

			// Saved on every outcome, so failed attempts and the lock persist.
			userDAO.Save(_user);
			return _user;
		}

		private User ValidateSubstituteForUser(User _userToLogin, User _substitute)
		{
			IList usersToSubstitute = userDAO.LoadUsersToSubstitute(_substitute);
			bool substituteIsValid = false;

			//Assume user list is small
			for (int i = 0; !substituteIsValid && i < usersToSubstitute.Count; i++)
			{
				User user = usersToSubstitute[i] as User;
				if (_userToLogin.Equals(user))
				{
					substituteIsValid = true;
				}
			}
			if (substituteIsValid)
			{
				_userToLogin.authenticationState = AuthenticationState.SuccessfullyAuthenticated;
			}
			else
			{
				_userToLogin.authenticationState = AuthenticationState.InvalidSubstitute;
			}
			return _userToLogin;
		}

        /// <summary>
        /// Applies the current Role for user.
        /// </summary>
        /// <param name="_user">user with the role to apply</param>
        /// <returns>user with the valid role</returns>
		private User ApplyValidRoleForUser(User _user)
		{
			return ApplyValidRoleForUser(_user, true);
		}

        /// <summary>
        /// Applies the current Role for user
        /// </summary>
        /// <param name="_user">user with the role to apply</param>
        /// <param name="_assignValidRole">true, if a valid role has to be set. If _user has an invalid role, Checkstyle: ignore LineLength
        /// despite of this flag AuthenticationState will be <see cref="CalsaVel.Domain.AuthenticationState.InvalidRole"/></param>
        /// <returns>the user with the valid role</returns>
		private User ApplyValidRoleForUser(User _user, Boolean _assignValidRole)
		{
			bool validRoleAssigned = false;
			IList assignedUserRoles = userRoleManager.GetAssignedUserRolesOverAllMandators(_user);

			// if the user has a currentRole then check if it is contained in the list of users roles
			// if not it will be set to null
			if (_user.currentRole != null)
			{
				// Roles are matched by Id, not by reference, so a role loaded separately still
				// matches.
				for (int i = 0; i < assignedUserRoles.Count && !validRoleAssigned; i++)
				{
					Role role = (Role) assignedUserRoles[i];
					validRoleAssigned = _user.currentRole.Id == role.Id;
				}
				if (!validRoleAssigned)
				{
					_user.currentRole = null;
				}
			}

			//only try to set a new role if the _user didn't have another valid role
			if (_user.currentRole == null)
			{
				if (_assignValidRole && assignedUserRoles.Count > 0)
				{
				    // The first assigned role is taken when none is valid, so the DAO's order
				    // decides the default role.
				    _user.currentRole = assignedUserRoles[0] as Role;
				}
				else
				{
				    _user.authenticationState = AuthenticationState.InvalidRole;
				}
			}

			// The user is saved even when only the state changed, so role clearing persists.
			userDAO.Save(_user);
			return _user;
		}
	}
}
