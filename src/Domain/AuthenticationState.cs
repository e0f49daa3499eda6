namespace CalsaVel.Domain
{
	/// <summary>
	/// The values of User.authenticationState, which holds the result of the last login step.
	/// </summary>
	public static class AuthenticationState
	{
		public const string SuccessfullyAuthenticated = "SuccessfullyAuthenticated";
		public const string InvalidRole = "InvalidRole";
		public const string LoginNameDoesNotExist = "LoginNameDoesNotExist";
		public const string UserLoggedOut = "UserLoggedOut";
		public const string UserIsLocked = "UserIsLocked";
		public const string PasswordChangeRequired = "PasswordChangeRequired";
		public const string InvalidSubstitute = "InvalidSubstitute";
		public const string RoleSuccessfullyChanged = "RoleSuccessfullyChanged";
		public const string InvalidPassword = "InvalidPassword";
	}
}
